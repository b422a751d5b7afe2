/*
 * Runs a four-vase, four-pillar puzzle scene. Picking up a vase hides it, adds it to the inventory
 * and resets its pillar number to 0, while using a pillar with a vase selected puts that vase on
 * it through PutVase. Update re-checks the arrangement every frame: the red and green lights, the
 * loop-back trigger, the scene changer's block and which pillars accept a vase all follow from the
 * four pillar numbers. Vase positions, pillar numbers and the one-time audio flag are saved and
 * restored through the base class state dictionary.
 */
using System.Collections;
using UnityEngine;
using JacobGames.SuperInvoke;

public class CorridorOfEternity : SceneBase
{
    #region Fields
    public enum SelectedPillar
    {
        O,
        I,
        II,
        III,
        IV
    }
    #endregion

    [Header("Blue Vase")]
    public GameObject blueVaseObject;
    public UsableObject blueVaseUsableObject;

    [Header("Pink Vase")]
    public GameObject pinkVaseObject;
    public UsableObject pinkVaseUsableObject;

    [Header("Green Vase")]
    public GameObject greenVaseObject;
    public UsableObject greenVaseUsableObject;

    [Header("Yellow Vase")]
    public GameObject yellowVaseObject;
    public UsableObject yellowVaseUsableObject;
    
    [Header("Pillars")]
    public GameObject pillarIUsable;
    public GameObject pillarIIUsable;
    public GameObject pillarIIIUsable;
    public GameObject pillarIVUsable;

    /// <summary>
    /// Cached in Awake from the pillar objects; Update toggles their CanBeUsed so an occupied
    /// pillar cannot take a second vase.
    /// </summary>
    private UsableObject pillarIUsableObject;
    private UsableObject pillarIIUsableObject;
    private UsableObject pillarIIIUsableObject;
    private UsableObject pillarIVUsableObject;
    public SelectedPillar selectedPillar;

    Vector3 pillarPos;

    [Header("Vase Location")]
    public int blueVaseOnPillar;
    public int pinkVaseOnPillar;
    public int greenVaseOnPillar;
    public int yellowVaseOnPillar;

    Vector3 pillarIpos;
    Vector3 pillarIIpos;
    Vector3 pillarIIIpos;
    Vector3 pillarIVpos;

    /// <summary>
    /// Recomputed each frame in Update from the selected inventory item, so InspectOrUseObject sees
    /// the result of the previous frame.
    /// </summary>
    public bool IsVase;

    public SceneChanger sceneChanger;

    private bool isGreenLightOn;
    private bool isPlotCorrect;

    public PlayerDetectorCollider backToStartColl;
    public Transform startPos;
    private Quaternion rotation;
    /// <summary>
    /// Counts entries into the loop-back trigger; DevilsTrickery resets it to 0.
    /// </summary>
    int backToStartTimes = 0;

    public CameraViewTriggerMultipleCollider corridorStartCamView;

    public Light redLight;
    public Light greenLight;

    /// <summary>
    /// Keeps the clear-way clip to one play; it is saved, so a reloaded, already solved scene does
    /// not replay it.
    /// </summary>
    private bool isClearWayAudioPlayed;
    /// <summary>
    /// Sampled at the end of every Update and used as the starting value for the SmoothDamp steps
    /// in Light.
    /// </summary>
    private float greenLightCurrentIntesity;
    private float distance;
    private AudioSource clearWayAudio;
    public AudioClip clearWayAudioClip;

    #region LevelBase Functions
    public override void Awake()
    {
        base.Awake();
        pillarIUsableObject = pillarIUsable.GetComponent<UsableObject>();
        pillarIIUsableObject = pillarIIUsable.GetComponent<UsableObject>();
        pillarIIIUsableObject = pillarIIIUsable.GetComponent<UsableObject>();
        pillarIVUsableObject = pillarIVUsable.GetComponent<UsableObject>();

        // The source is created in code, and a spatial blend of 0 plays the clip as 2D sound at
        // the same volume wherever the player stands.
        clearWayAudio = gameObject.AddComponent<AudioSource>();
        clearWayAudio.clip = clearWayAudioClip;
        clearWayAudio.spatialBlend = 0f;
    }
    public override void Start()
    {
        base.Start();
        // Mixer routing goes through the MusicManager singleton here in Start, not Awake.
        clearWayAudio.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        // Pillar positions are cached once; PutVase builds each vase position from them.
        pillarIpos = pillarIUsable.transform.position;
        pillarIIpos = pillarIIUsable.transform.position;
        pillarIIIpos = pillarIIIUsable.transform.position;
        pillarIVpos = pillarIVUsable.transform.position;
        
        // On each entry the player is moved back to a fixed spot and the start camera view is
        // forced; on the third entry the narration sequence runs.
        backToStartColl.AddActionForPlayerEnters(delegate 
        {
            Player.Instance.transform.position = new Vector3(19.21f, 1.0f, -8.8f);
            corridorStartCamView.ForcedActivation();
            backToStartTimes++;
            if (backToStartTimes >= 3)
            {
                StartCoroutine(DevilsTrickery());
            
            }
        });
    }
    public override void Update()
    {
        base.Update();
        // Solved only for pink on I, blue on II, green on III and yellow on IV; any other mix,
        // including a vase still in the inventory (0), takes the else branch.
        if (pinkVaseOnPillar == 1 && blueVaseOnPillar == 2 && greenVaseOnPillar == 3 && yellowVaseOnPillar == 4)
        {
            isPlotCorrect = true;

            if (isPlotCorrect && isGreenLightOn == false)
            {
                // Light runs while isGreenLightOn is false, and only Light sets it true.
                StartCoroutine(Light());
            }
            // Once solved, the loop-back trigger is switched off and the scene changer is
            // unblocked.
            backToStartColl.gameObject.SetActive(false);
            sceneChanger.IsBlockedToActivate = false;
        }
        else
        {
            // Every unsolved frame forces the red light back on and clears isGreenLightOn, so
            // picking a vase up again undoes the solved state, and solving it again starts Light
            // anew.
            backToStartColl.gameObject.SetActive(true);
			greenLight.intensity = 0;
			redLight.intensity = 4;
			sceneChanger.IsBlockedToActivate = true;
            isPlotCorrect = false;
            isGreenLightOn = false;
        }

        // A pillar is blocked while any vase records its number; for example blueVaseOnPillar == 2
        // makes pillar II unusable until that vase is picked up.
        if (pinkVaseOnPillar == 1 || blueVaseOnPillar == 1 || greenVaseOnPillar == 1 || yellowVaseOnPillar == 1)
        {
            pillarIUsableObject.CanBeUsed = false;
        }
        else
        {
            pillarIUsableObject.CanBeUsed = true;
        }

        if (pinkVaseOnPillar == 2 || blueVaseOnPillar == 2 || greenVaseOnPillar == 2 || yellowVaseOnPillar == 2)
        {
            pillarIIUsableObject.CanBeUsed = false;
        }
        else
        {
            pillarIIUsableObject.CanBeUsed = true;
        }

        if (pinkVaseOnPillar == 3 || blueVaseOnPillar == 3 || greenVaseOnPillar == 3 || yellowVaseOnPillar == 3)
        {
            pillarIIIUsableObject.CanBeUsed = false;
        }
        else
        {
            pillarIIIUsableObject.CanBeUsed = true;
        }

        if (pinkVaseOnPillar == 4 || blueVaseOnPillar == 4 || greenVaseOnPillar == 4 || yellowVaseOnPillar == 4)
        {
            pillarIVUsableObject.CanBeUsed = false;
        }
        else
        {
            pillarIVUsableObject.CanBeUsed = true;
        }

        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.BlueVase) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.GreenVase) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.PinkVase) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.YellowVase))
        {
            IsVase = true;
        }
        else
        {
            IsVase = false;
        }
        
        greenLightCurrentIntesity = greenLight.intensity;
    }
    #endregion
    #region Coroutines
    /// <summary>
    /// Turns the red light off and moves the green light toward 6, then after 1.5 s toward 4. Each
    /// SmoothDamp is called once, so each sets one stepped value from the sampled intensity, not a
    /// fade over time.
    /// </summary>
    IEnumerator Light()
    {
        if (isGreenLightOn == false)
        {
            if (isClearWayAudioPlayed == false)
            {
                clearWayAudio.Play();
                isClearWayAudioPlayed = true;
            }
            
            redLight.intensity = 0;
            float velocity = 5;
            // velocity starts at 5 and is passed by ref, so the second call continues with
            // whatever velocity the first one left.
            greenLight.intensity = Mathf.SmoothDamp(greenLightCurrentIntesity, 6, ref velocity, 0.2f);
            yield return new WaitForSeconds(1.5F);
            greenLight.intensity = Mathf.SmoothDamp(greenLightCurrentIntesity, 4, ref velocity, 0.1f);
            isGreenLightOn = true;
        }

        yield return null;
    }

    /// <summary>
    /// Freezes the player and input for about 4 seconds, plays the narration halfway through and
    /// then clears the entry counter, so three more entries are needed to trigger it again.
    /// </summary>
    IEnumerator DevilsTrickery()
    {
        Player.Instance.DisablePlayerMovement();
        Player.Instance.GetComponent<Animator>().StopPlayback();
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(2f);
        PlayNarration("DevilsTrickery");
        yield return new WaitForSeconds(2f);
        backToStartTimes = 0;
        Player.Instance.EnablePlayerMovement();
        GameManager.Instance.EnableUserControl();
    }
    #endregion
    #region Custom Functions
    /// <summary>
    /// Handles both halves of the puzzle: a vase object is picked up, and a pillar receives the
    /// selected vase.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        if (selectedObject == blueVaseUsableObject.gameObject)
        {
            // Disabled at once so the vase cannot be picked up twice during the use delay; PutVase
            // enables it again when the vase is placed.
            blueVaseUsableObject.CanBeUsed = false;
            SuperInvoke.Run(delegate 
            {
                blueVaseObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.BlueVase);
                // Zero marks the vase as held, which frees its pillar on the next Update.
                blueVaseOnPillar = 0;
            }, blueVaseUsableObject.UseDelay());
        }
        else if (selectedObject == greenVaseUsableObject.gameObject)
        {
            greenVaseUsableObject.CanBeUsed = false;
            SuperInvoke.Run(delegate
            {
                greenVaseObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.GreenVase);
                greenVaseOnPillar = 0;
            }, greenVaseUsableObject.UseDelay());
        }
        else if (selectedObject == yellowVaseUsableObject.gameObject)
        {
            yellowVaseUsableObject.CanBeUsed = false;
            SuperInvoke.Run(delegate
            {
                yellowVaseObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.YellowVase);
                yellowVaseOnPillar = 0;
            }, yellowVaseUsableObject.UseDelay());
        }
        else if (selectedObject == pinkVaseUsableObject.gameObject)
        {
            pinkVaseUsableObject.CanBeUsed = false;
            SuperInvoke.Run(delegate
            {
                pinkVaseObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.PinkVase);
                pinkVaseOnPillar = 0;
            }, pinkVaseUsableObject.UseDelay());
        }
        else if (selectedObject == pillarIUsable)
        {
            UsableObject usableObject = pillarIUsable.GetComponent<UsableObject>();
            // Must be set before PutVase, which reads selectedPillar to choose the position and
            // number.
            selectedPillar = SelectedPillar.I;
            if (!usableObject.Deactivated)
            {

                // With a non-vase item selected on an active pillar, the wrong-item phrase plays
                // and nothing moves.
                if (IsVase == true)
                {
                    PutVase();
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                }
            }

        }
		else if (selectedObject == pillarIIUsable)
        {
            UsableObject usableObject = pillarIIUsable.GetComponent<UsableObject>();
            selectedPillar = SelectedPillar.II;
            if (!usableObject.Deactivated)
            {
                if (IsVase == true)
                {
                    PutVase();
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                }
            }
        }
        else if (selectedObject == pillarIIIUsable)
        {
            UsableObject usableObject = pillarIIIUsable.GetComponent<UsableObject>();
            selectedPillar = SelectedPillar.III;
            if (!usableObject.Deactivated)
            {
                if (IsVase == true)
                {
                    PutVase();
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                }
            }
        }
        else if (selectedObject == pillarIVUsable)
        {
            UsableObject usableObject = pillarIVUsable.GetComponent<UsableObject>();
            selectedPillar = SelectedPillar.IV;
            if (!usableObject.Deactivated)
            {
                if (IsVase == true)
                {
                    PutVase();
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                }
            }
        }
    }

    /// <summary>
    /// Number of the chosen pillar, filled by PutVase's switch; with no matching case it keeps its
    /// earlier value.
    /// </summary>
    int pillarNum;

    /// <summary>
    /// Expects selectedPillar to be set and a vase to be the selected item; with no vase selected,
    /// only the solution check below runs.
    /// </summary>
    public void PutVase()
    {
        switch (selectedPillar)
        {
            case SelectedPillar.I:
                pillarPos = pillarIpos;
                pillarNum = 1;
                break;
            case SelectedPillar.II:
                pillarPos = pillarIIpos;
                pillarNum = 2;
                break;
            case SelectedPillar.III:
                pillarPos = pillarIIIpos;
                pillarNum = 3;
                break;
            case SelectedPillar.IV:
                pillarPos = pillarIVpos;
                pillarNum = 4;
                break;
        }
        // Keeps the pillar's x and z but sets a fixed height; a pillar cached at (3, 0, 7) gives
        // (3, 5.02, 7).
        pillarPos = new Vector3(pillarPos.x, 5.02F, pillarPos.z);

        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.BlueVase))
        {
            // The item leaves the inventory before the scene object is shown, so the vase exists
            // in only one place.
            Player.Instance.Inventory.RemoveSelectedItem();
            blueVaseObject.transform.position = pillarPos;
            blueVaseObject.SetActive(true);
            blueVaseUsableObject.CanBeUsed = true;
            blueVaseOnPillar = pillarNum;
        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.GreenVase))
        {
            Player.Instance.Inventory.RemoveSelectedItem();
            greenVaseObject.transform.position = pillarPos;
            greenVaseObject.SetActive(true);
            greenVaseUsableObject.CanBeUsed = true;
            greenVaseOnPillar = pillarNum;
        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PinkVase))
        {
            Player.Instance.Inventory.RemoveSelectedItem();
            pinkVaseObject.transform.position = pillarPos;
            pinkVaseObject.SetActive(true);
            pinkVaseUsableObject.CanBeUsed = true;
            pinkVaseOnPillar = pillarNum;
        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.YellowVase))
        {
            Player.Instance.Inventory.RemoveSelectedItem();
            yellowVaseObject.transform.position = pillarPos;
            yellowVaseObject.SetActive(true);
            yellowVaseUsableObject.CanBeUsed = true;
            yellowVaseOnPillar = pillarNum;
        }

        // Checked right after placement, so the achievement and vibration respond only to the vase
        // that completes the puzzle, not to the later frames Update sees as solved.
        if (pinkVaseOnPillar == 1 && blueVaseOnPillar == 2 && greenVaseOnPillar == 3 && yellowVaseOnPillar == 4)
        {
            AchievementUnlock("ACH_VASE_RUNNER", 1f);
			
			if(Player.Instance.GetControllerVibration.enabled)
			{
				Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1.5f);
			}
        }
    }
    #endregion
    #region GameState Functions
    /// <summary>
    /// Each vase stores its position and its pillar number; the key names must match the ones
    /// LoadState reads.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("Eternity_pinkVase", pinkVaseObject.transform.position);
        currentState.Add("Pink_VaseOnPillar", pinkVaseOnPillar);
        currentState.Add("Eternity_greenVase", greenVaseObject.transform.position);
        currentState.Add("Green_VaseOnPillar", greenVaseOnPillar);
        currentState.Add("Eternity_blueVase", blueVaseObject.transform.position);
        currentState.Add("Blue_VaseOnPillar", blueVaseOnPillar);
        currentState.Add("Eternity_yellowVase", yellowVaseObject.transform.position);
        currentState.Add("Yellow_VaseOnPillar", yellowVaseOnPillar);
        currentState.Add("ClearWaySound", isClearWayAudioPlayed);
        GameState.SaveState(ObjectID, currentState);
    }
    public override void LoadState()
    {
        base.LoadState();
        // A null savedState means nothing was saved, so the Inspector values stay in effect.
        if (savedState != null)
        {
            pinkVaseObject.transform.position = (Vector3)savedState["Eternity_pinkVase"];
            greenVaseObject.transform.position = (Vector3)savedState["Eternity_greenVase"];
            blueVaseObject.transform.position = (Vector3)savedState["Eternity_blueVase"];
            yellowVaseObject.transform.position = (Vector3)savedState["Eternity_yellowVase"];

            pinkVaseOnPillar = (int)savedState["Pink_VaseOnPillar"];
            // Pillar number 0 means the vase was held when saved, so its scene object is hidden;
            // the inventory entry is not handled here.
            if (pinkVaseOnPillar == 0)
            {
                pinkVaseObject.SetActive(false);
            }
            greenVaseOnPillar = (int)savedState["Green_VaseOnPillar"];
            if (greenVaseOnPillar == 0)
            {
                greenVaseObject.SetActive(false);
            }
            blueVaseOnPillar = (int)savedState["Blue_VaseOnPillar"];
            if (blueVaseOnPillar == 0)
            {
                blueVaseObject.SetActive(false);
            }
            yellowVaseOnPillar = (int)savedState["Yellow_VaseOnPillar"];
            if (yellowVaseOnPillar == 0)
            {
                yellowVaseObject.SetActive(false);
            }

            isClearWayAudioPlayed = (bool)savedState["ClearWaySound"];
        }
    }
    #endregion
    #region Override Functions
    /// <summary>
    /// These overrides only pass through to SceneBase.
    /// </summary>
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

    /// <summary>
    /// Pillars want the use cursor only while one of the four vases is selected; every other object
    /// returns false.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject.gameObject == pillarIUsable || usableObject.gameObject == pillarIIUsable || usableObject.gameObject == pillarIIIUsable || usableObject.gameObject == pillarIVUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.BlueVase) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.PinkVase) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.GreenVase) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.YellowVase);
        }
        return false;
    }
    #endregion
        #region Achievements

    private void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    /// <summary>
    /// Waits the delay, then every frame until narration stops, and unlocks only if the achievement
    /// is not already unlocked, so repeat solves do not call AchievementUnlocked again.
    /// </summary>
    IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        yield return new WaitForSeconds(delay);
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        if (!AchievementsManager.IsAchievementUnlocked(achievementID))
        {
            AchievementsManager.AchievementUnlocked(achievementID);
        }
        yield return null;
    }
    #endregion
}
