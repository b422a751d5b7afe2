	/*
	 * Scene script for the ash path: it adds and plays a looping storm sound on wake, stores
	 * currentState under its ObjectID after the base save, and otherwise forwards each hook to the
	 * base scene.
	 */
	using UnityEngine;

public class AshPath : SceneBase
{
    private AudioSource stormSound;

    public override void Awake()
    {
        base.Awake();

        // Created in Awake so the storm is heard from the first frame; it loops at 0.4 volume with
        // no stop call here.
        stormSound = gameObject.AddComponent<AudioSource>();
        stormSound.clip = Resources.Load("Audio/storm") as AudioClip;
        stormSound.loop = true;
        stormSound.volume = 0.4f;
        stormSound.Play();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
    }

    public override void PlayerSelectedItemChanged()
    {
        
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();

        
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();

        
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        
    }
}
