/*
 * Runs a balcony scene with a smoking crusader, two pairs of doors and a rifle-bullet pickup. On
 * load, one of two sequences may start: if the crusader was finished in the corridor scene but not
 * yet here, he is swapped for a guide that walks waypoints while a coroutine holds control and
 * opens the ladder doors; otherwise a first visit gets a camera descent. Giving the crusader
 * matches sets gotCigar, which is saved and on load re-poses him smoking. Door uses lead to two
 * other scenes through helpers that set the spawn pose before navigating.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;

public class Balcony : SceneBase
{
    public UsableObject usableObjectAshtray;
    public UsableObject backDoorUsableObject;
    public UsableObject rifleBulletUsable;
    public GameObject rifleBulletItem;
    public ParticleSystem crusaderSmoke;
    public GameObject cigarFlame;

    public GameObject crusader;
    public UsableObject door;
    public GameObject crusaderGuidePrefab;
    public GameObject sceneChangerToLock;

    public Transform[] crusaderWaypoints;
   
    public Door door1;
    public Door door2;

    public UsableObject doorToLadderUsable;
    public Door doorToLadder1;
    public Door doorToLadder2;

    public CameraViewTriggerMultipleCollider defaultCamView;
    public CameraViewTriggerMultipleCollider doorToLadderCamView;

    private Animator crusaderAnimator;
    private UsableObject crusaderUsable;
    private Crusader crusaderEnemy;
    private CrusaderGuide crusaderGuide;

    /// <summary>
    /// Once true, Update stops toggling the crusader's usability; it is saved under the key
    /// "Crusader_Layer".
    /// </summary>
    private bool gotCigar;

    public override void Awake()
    {
        base.Awake();
        crusaderAnimator = crusader.GetComponent<Animator>();
        crusaderUsable = crusader.GetComponentInChildren<UsableObject>();
        crusaderEnemy = crusader.GetComponent<Crusader>();
    }

    public override void Start()
    {
        base.Start();

        // Both entrance doors are closed half a second after start.
        SuperInvoke.Run(() =>
         {
             door1.Close();
             door2.Close();
         },.5f);
    }

    private IEnumerator FirstvisitCutscene()
    {
        GameManager.Instance.DisableUserControl();

        DisableCamViewColliders();
        // The camera starts at height 8.14 above the default view position and eases down to that
        // view's height over 4 seconds, with control and view triggers off.
        var height = defaultCamView.camTransform.position;        
        Camera.main.transform.position = new Vector3(height.x, 8.14f, height.z);
        LeanTween.moveY(Camera.main.gameObject, height.y, 4.0f).setEaseInOutQuad();

        yield return new WaitForSeconds(4.5f);
        PlayNarration("Chainsmoker");

        EnableCamViewColliders();
        GameManager.Instance.EnableUserControl();
    }


    public override void Update()
    {
        base.Update();
        // Until the cigar is given, the crusader can be used only while the player cannot attack
        // an enemy.
        if (!gotCigar)
        {
            if (Player.Instance != null && Player.Instance.CanPlayerAttackEnemy())
                crusaderUsable.CanBeUsed = false;
            else
                crusaderUsable.CanBeUsed = true;
        }
    }

    private void SpawnCrusaderGuide()
    {
        crusader.SetActive(false);
        // The guide spawns at the first waypoint, follows every waypoint and is destroyed after
        // the last one.
        var crh = Instantiate(crusaderGuidePrefab, crusaderWaypoints[0].transform.position, crusaderGuidePrefab.transform.rotation);
        if (crh != null)
        {
            crusaderGuide = crh.GetComponent<CrusaderGuide>();
            crusaderGuide.point = crusaderWaypoints;
            crusaderGuide.destroyAfterLastPoint = true;
            crusaderGuide.StartToMove();
            crusaderGuide.ShouldOpenDoor();
        }

        // Timeline: 5 seconds, switch to the ladder-door camera, 4 seconds, open both ladder
        // doors, 13 seconds, then restore the crusader and control.
        StartCoroutine(CrusaderOpenDoor());
    }

    private IEnumerator CrusaderOpenDoor()
    {
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(5);

        DisableCamViewColliders();
        doorToLadderCamView.gameObject.SetActive(true);
        doorToLadderCamView.ForcedActivation();
        yield return new WaitForSeconds(4);

        doorToLadder1.Open();
        doorToLadder2.Open();
        
        yield return new WaitForSeconds(13);
        crusader.SetActive(true);
        GameManager.Instance.EnableUserControl();
        // Recording this key stops the guide sequence from running again on later loads.
        Player.Instance.PushToPersistentMemory("CrusaderDoneBalcony", true);

        EnableCamViewColliders();

        yield return null;
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // The guide sequence takes priority over the first-visit cutscene.
        if (!Player.Instance.IsExistsInPersistentMemory("CrusaderDoneBalcony") &&
            Player.Instance.IsExistsInPersistentMemory("CrusaderDoneCorridorOfHorror"))
        {
            SpawnCrusaderGuide();
            DisablePlayerFlashbacking = true;
        }
        else if (isFirstVisitOnScene)
        {
            StartCoroutine(FirstvisitCutscene());  
        }

        if (rifleBulletUsable.Deactivated)
            rifleBulletItem.SetActive(false);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == usableObjectAshtray.gameObject)
        {
            PlayNarration("CigareteStubsEverywhere");
        }
        else if (selectedObject == backDoorUsableObject.gameObject)
        {
            // The back door leads to the ladder only once the ladder doors are open; otherwise the
            // locked sound plays.
            if(doorToLadder1.IsOpened)
                SceneChangeToLadder();
            else
                PlayLockedDoorSoundEffect(0.5f);
        }
        else if (selectedObject == crusaderUsable.gameObject)
        {
            // Narration plays when the player cannot attack, has no matches selected and the cigar
            // has not been given; after the cigar it always plays "JustSmoking".
            if (!Player.Instance.CanPlayerAttackEnemy() && !Player.Instance.IsSelectedItemCodeEquals(ItemCode.Matches)
                && !gotCigar)
                PlayNarration("Chainsmoker");

            if (gotCigar)
                PlayNarration("JustSmoking");

            // The matches are given only to an unattacked crusader, and the selected item is
            // removed from the inventory.
            if (!crusaderEnemy.isAttacked && Player.Instance.IsSelectedItemCodeEquals(ItemCode.Matches))
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                crusaderEnemy.GetCigar();
                gotCigar = true;

            }
        }
        else if (selectedObject == door.gameObject)
        {
            // The player steps back while both doors open after the use delay; control is disabled
            // until SceneChange re-enables it 3 seconds later.
            if (!door1.IsOpened)
            {
                StartCoroutine(StepBack(1.5f));
                SuperInvoke.Run(() =>
                {
                    door1.Open();
                    door2.Open();
                    selectedObject.SetActive(false);
                    GameManager.Instance.DisableUserControl();
                }, door.UseDelay());
                Invoke("SceneChange", 3);
            }
        }
        else if (selectedObject == doorToLadderUsable.gameObject)
        {
            if (!doorToLadder1.IsOpened)
            {
                SuperInvoke.Run(() => { PlayLockedDoorSoundEffect(); }, doorToLadderUsable.UseDelay());
            }
            else
            {
                SuperInvoke.Run(() => { SceneChangeToLadder(); }, doorToLadderUsable.UseDelay());
            }
        }
        else if(selectedObject == rifleBulletUsable.gameObject)
        {
            rifleBulletUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                rifleBulletItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 6);
            }, rifleBulletUsable.UseDelay());
        }
    }

    /// <summary>
    /// Fires the step-back trigger every frame until the given time has passed.
    /// </summary>
    private IEnumerator StepBack(float time)
    {
        float t = 0;
        while (t < time)
        {
            Player.Instance.FireAnimatorTrigger("StepBack");
            t += Time.deltaTime;
            yield return null;
        }
    }

    private void SceneChange()
    {
        GameManager.Instance.EnableUserControl();
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(20.2f, -4.7f, 3.583f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = -90f;

        Player.Instance.NavigateToScene("Map_CorridorOfHorror");
    }

    private void SceneChangeToLadder()
    {
        GameManager.Instance.EnableUserControl();
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-8.68f, 0.45f, -1.36f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 90f;

        Player.Instance.NavigateToScene("Map_LadderToRoof");
    }

    private void CrusaderLoadState()
    {
        // Restores the smoking pose on load: default layer, cigar idle animation, flame and cigar
        // shown.
        crusader.layer = LayerMask.NameToLayer("Default");
        crusaderAnimator.SetTrigger("CigarIdle");
        cigarFlame.SetActive(true);
        crusaderEnemy.cigi.SetActive(true);
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        currentState.Add("Crusader_Layer", gotCigar);

        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            gotCigar = (bool)savedState["Crusader_Layer"];

            if (gotCigar)
                CrusaderLoadState();
		}
    }

    public override void PlayerSelectedItemChanged() { }

    public override void InventoryModeOff() { base.InventoryModeOff(); }

    public override void InventoryModeOn() { base.InventoryModeOn(); }

    public override void EnemyDied(EnemyBase enemy) { base.EnemyDied(enemy); }

    protected override bool ShouldSpawnRandomEnemy()
    {
        // Random enemies appear only after the cigar, a visit to Map_Library2 and with no guide
        // present; Unity's null check also treats a destroyed guide as null.
        if (gotCigar && GameState.IsSceneVisitedAlready("Map_Library2") &&
            crusaderGuide == null)
            return true;

        return false;
    }
}
