using UnityEngine;

public class Garden : SceneBase
{
	AudioSource stormSound;

	public override void Awake()
	{
		base.Awake();
		// The storm sound loads from Resources at "Audio/storm" and starts in Awake, at the same
		// 0.4 base volume the dining room uses.
		stormSound = this.gameObject.AddComponent<AudioSource>();
		stormSound.clip = Resources.Load("Audio/storm") as AudioClip;
		stormSound.loop = true;
		stormSound.volume = 0.4F;
		stormSound.Play();
	}

	// Start is called before the first frame update
	public override void Start()
    {
		base.Start();
	}

	// Update is called once per frame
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
	} // load the state of this level
	public override void SaveStateToMemory()
    {
		base.SaveStateToMemory();

		// SaveState is given the same currentState the base method filled, and no scene-specific
		// keys are added here.
		GameState.SaveState(this.ObjectID, this.currentState);
	} // save the state of the scene, it will not save it to a file until you exit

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
