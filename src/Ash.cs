	/*
	 * Scene script for the ash area. On wake it adds and starts a looping storm sound. Using the
	 * house-door object opens the linked door and deactivates that object, and the other hooks
	 * only forward to the base scene.
	 */
	using UnityEngine;

public class Ash : SceneBase
{
    public UsableObject usableObjectHouseDoor;
    public Door doorHouse;

    private AudioSource stormSound;

    public override void Awake()
    {
        base.Awake();

        // The storm source is created and started in Awake rather than placed in the scene, so it
        // plays from load on, looping at 0.4 volume.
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

        // GameObjects are compared, not components. Door.Open returns early if the door is already
        // open, so a repeated use does not replay the animation or its callbacks.
        if (selectedObject == usableObjectHouseDoor.gameObject) 
        {
            doorHouse.Open();
            usableObjectHouseDoor.Deactivated = true;
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Runs after the base save, so currentState as left by the base is what gets stored under
        // this scene's ObjectID.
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
