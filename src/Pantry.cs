/*
 * Runs the pantry scene, where the player feeds a monster by placing food items on a table. Each
 * non-coal food raises the monster's size, which is pushed to persistent memory, and hot or cold
 * coal trigger their own monster reactions. When the monster dies it drops a heart. A coal piece
 * can fall to the floor and be picked up again, and both use a physics drop that waits until the
 * object is near the floor. Table state, monster death and coal-on-floor are saved and restored.
 * On a first visit a skippable camera cutscene runs through two coroutines that stop each other.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JacobGames.SuperInvoke;

public class Pantry : SceneBase
{
    public UsableObject barrelUsableObject;
    public UsableObject tableUsable;
    public UsableObject gombocUsable;
    public UsableObject gombocMeseUsable;
    public UsableObject coalBucketUsable;
    public GameObject coalInBucket;
    public GameObject gombocMeseItem;

    public PantryMonster pantryMonster;

    public GameObject ham;
    public GameObject chicken;
    public GameObject meatBucket;
    public GameObject coalHot;
    public GameObject coalCold;

    public GameObject coalColdItem;
    public GameObject heartItem;

    public UsableObject heartUsable;
    public UsableObject coalColdUsable;
    public GameObject table;

    public GameObject sceneChanger;
    public RuntimeAnimatorController cutsceneAnimController;
    public CameraViewTriggerMultipleCollider fullViewCam;


    private int currentMonsterSize = 0;
    private bool isMonsterDead = false;
    /// <summary>
    /// True while the cold coal lies on the floor; saved so MoveCoalToFloorOnLoad can restore it.
    /// </summary>
    private bool isCoalOnTheGround = false;
    private Rigidbody heartRb;

    /// <summary>
    /// Handles kept so the cutscene and its skip checker can each stop the other.
    /// </summary>
    private Coroutine firstVisitCutsceneCoroutine;
    private Coroutine skipCutsceneCheckerCoroutine;


    /// <summary>
    /// Every world food model that can appear on the plate, filled in Start; DisableFoodOnPlate
    /// hides them all.
    /// </summary>
    private List<GameObject> foodsOnPlate;
    public bool IS_DEV = false;
    /// <summary>
    /// The coal's spawn position, captured in Start. Picking up the coal puts it back here so the
    /// next drop starts above the grounded threshold.
    /// </summary>
    private Vector3 coalColdItemInitPostion;
    public override void Awake()
    {
        base.Awake();
        heartRb = heartItem.GetComponent<Rigidbody>();
    }

    public override void Start()
    {
        base.Start();
        coalColdItemInitPostion = coalColdItem.transform.position;
        foodsOnPlate = new List<GameObject>();
        foodsOnPlate.Add(ham);
        foodsOnPlate.Add(chicken);
        foodsOnPlate.Add(meatBucket);
        foodsOnPlate.Add(coalCold);
        foodsOnPlate.Add(coalHot);
    }

    public override void Update()
    {
        base.Update();
    }

    public void DisableFoodOnPlate()
    {

        foreach (GameObject item in foodsOnPlate)
        {
            item.SetActive(false);
        }

    }
    public void DropItem(GameObject item)
    {
        StartCoroutine(MakeItemUsable(item));


    }

    /// <summary>
    /// Counts as grounded at a height of 0.6 or lower; MakeItemUsable waits on these checks.
    /// </summary>
    private bool IsHeartItemGrounded()
    {
        if (heartItem.transform.position.y <= 0.6f)
            return true;
        return false;
    }

    private bool IsCoalItemGrounded()
    {
        if (coalColdItem.transform.position.y <= 0.6f)
            return true;
        return false;
    }

    /// <summary>
    /// Activates the item and lets it fall. For the heart or the coal it waits until the height is
    /// 0.6 or lower, moves the matching usable to the landing spot and enables it. After one more
    /// second the rigidbody is made kinematic so the item stops moving. Any other item skips the
    /// wait and is only frozen.
    /// </summary>
    IEnumerator MakeItemUsable(GameObject item)
    {

        item.SetActive(true);
        Rigidbody itemRb = item.GetComponent<Rigidbody>();

        if (item == heartItem)
        {
            yield return new WaitUntil(IsHeartItemGrounded);
            heartUsable.gameObject.transform.position = heartItem.transform.position;
            heartUsable.CanBeUsed = true;
        }
        else if (item == coalColdItem)
        {
            yield return new WaitUntil(IsCoalItemGrounded);
            coalColdUsable.gameObject.transform.position = coalColdItem.transform.position;
            coalColdUsable.CanBeUsed = true;
        }


        yield return new WaitForSeconds(1);

        itemRb.isKinematic = true;

        yield return null;
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == barrelUsableObject.gameObject)
        {
            // Grants four crossbow arrows after the barrel's use delay; the barrel works once.
            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.CrossbowArrow, 4, barrelUsableObject.UseDelay());
            barrelUsableObject.Deactivated = true;
        }
        else if (selectedObject == heartUsable.gameObject)
        {
            heartUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                heartItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Heart);
            }, heartUsable.UseDelay());

        }
        else if (selectedObject == gombocMeseUsable.gameObject)
        {
            gombocMeseUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                gombocMeseItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.GombocMese);
            }, gombocMeseUsable.UseDelay());
            PlayNarration("ItIsReallyHard", gombocMeseUsable.UseDelay(1f));
        }
        else if (selectedObject == coalColdUsable.gameObject)
        {

            // Only CanBeUsed is cleared, not Deactivated, so the coal can be dropped and picked up
            // again. Resetting its position matters because a coal left at floor height would pass
            // the grounded check at once on the next drop.
            coalColdUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                coalColdItem.SetActive(false);
                coalColdItem.transform.position = coalColdItemInitPostion;
                isCoalOnTheGround = false;
                Player.Instance.FoundNewInventoryItem(ItemCode.CoalCold);
            }, coalColdUsable.UseDelay());
        }
        else if (selectedObject == coalBucketUsable.gameObject)
        {
            coalBucketUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                coalInBucket.SetActive(false);

                // The bucket adds cold coal only if the player has none, so it never stacks a
                // second piece.
                if (!Player.Instance.HasPlayerItem(ItemCode.CoalCold))
                    Player.Instance.FoundNewInventoryItem(ItemCode.CoalCold);

            }, coalBucketUsable.UseDelay());

        }

        else if (selectedObject == gombocUsable.gameObject)
        {
            PlayNarration("ThatLooksBloody", gombocUsable.UseDelay());
        }
        else if (selectedObject == tableUsable.gameObject)
        {
            // The table accepts the five food codes. It becomes unusable until the scheduled
            // placement re-enables it, which blocks a second placement during the delay. Cold coal
            // does not grow the monster. Example: ham, chicken and meat bucket bring the size to
            // 1, 2 and 3, and at 3 the gomboc usable is switched off and an extra ShouldGetTheFood
            // call is scheduled.
            if (SelectedItemIsFood())
            {
                tableUsable.CanBeUsed = false;

                if (!Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalCold))
                    pantryMonster.CurrentMonsterSize++;

                pantryMonster.foodParent.gameObject.SetActive(true);
                if (pantryMonster.CurrentMonsterSize >= 3)
                {
                    gombocUsable.Deactivated = true;
                    SuperInvoke.Run(() =>
                    {
                        pantryMonster.ShouldGetTheFood();
                        tableUsable.CanBeUsed = true;
                    }, tableUsable.UseDelay());
                }

                Debug.Log("MonsterSize:" + pantryMonster.CurrentMonsterSize);
                Player.Instance.PushToPersistentMemory("PantryMonsterSize", pantryMonster.CurrentMonsterSize);

                // Each branch removes the item from the inventory at once and shows its plate
                // model after the use delay. The coal branches also call the monster's coal
                // reaction.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Ham))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    SuperInvoke.Run(() =>
                    {

                        ham.SetActive(true);
                        pantryMonster.ShouldGetTheFood();
                        tableUsable.CanBeUsed = true;

                    }, tableUsable.UseDelay());

                }
                else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Chicken))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    SuperInvoke.Run(() =>
                    {

                        chicken.SetActive(true);
                        pantryMonster.ShouldGetTheFood();
                        tableUsable.CanBeUsed = true;

                    }, tableUsable.UseDelay());
                }
                else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MeatBucket))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    SuperInvoke.Run(() =>
                    {

                        meatBucket.SetActive(true);
                        pantryMonster.ShouldGetTheFood();
                        tableUsable.CanBeUsed = true;

                    }, tableUsable.UseDelay());
                }
                else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalHot))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    SuperInvoke.Run(() =>
                    {

                        coalHot.SetActive(true);
                        pantryMonster.ShouldGetTheFood();
                        pantryMonster.EatHotCoal();
                        tableUsable.CanBeUsed = true;

                    }, tableUsable.UseDelay());
                }
                else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalCold))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    SuperInvoke.Run(() =>
                    {


                        coalCold.SetActive(true);
                        pantryMonster.ShouldGetTheFood();
                        pantryMonster.EatColdCoal();
                        tableUsable.CanBeUsed = true;

                    }, tableUsable.UseDelay());
                }
            }
            else
            {
                // Without a selected item the table plays the "Empty" line; with a non-food item
                // it plays the generic wrong-item phrase.
                if (Player.Instance.Inventory.SelectedItem == null)
                {
                    PlayNarration("Empty", tableUsable.UseDelay());
                }
                else
                {
                    PlayWrongItemUsePhrase();
                }
            }









        }

    }

    /// <summary>
    /// Swaps the plate coal for the physics coal and lets it fall. The flag is set so a save taken
    /// now restores the coal on the floor.
    /// </summary>
    public void DropCoal()
    {
        if (coalCold.activeSelf)
            coalCold.SetActive(false);

        coalColdItem.SetActive(true);
        coalColdItem.GetComponent<Rigidbody>().isKinematic = false;
        isCoalOnTheGround = true;
        DropItem(coalColdItem);

    }

    private bool SelectedItemIsFood()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Ham) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.Chicken) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.MeatBucket) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalCold) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalHot))
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// Chooses the model from the currently selected item, so it must run while the placed food is
    /// still selected; coal is not handled here.
    /// </summary>
    public void HideLastPlacedFood()
    {

        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Ham))
        {

            ham.SetActive(false);


        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Chicken))
        {

            chicken.SetActive(false);


        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MeatBucket))
        {
            meatBucket.SetActive(false);
        }

    }

    /// <summary>
    /// Load-time restore that places the item at a fixed spot with y 0.43, below the 0.6 grounded
    /// threshold, and enables it directly without any physics drop. MoveCoalToFloorOnLoad does the
    /// same for the coal.
    /// </summary>
    void MoveHeartToFloorOnLoad()
    {
        heartItem.transform.position = new Vector3(4.92f, 0.43f, -5.79f);
        heartUsable.transform.position = heartItem.transform.position;
        heartItem.SetActive(true);
        heartUsable.CanBeUsed = true;
    }

    void MoveCoalToFloorOnLoad()
    {
        coalColdItem.transform.position = new Vector3(-0.4f, 0.43f, -6f);
        coalColdUsable.transform.position = coalColdItem.transform.position;
        coalColdItem.SetActive(true);
        coalColdUsable.CanBeUsed = true;
    }

    /// <summary>
    /// Adds a temporary Animator to the main camera to play the cutscene, with cam colliders and
    /// user control off. After 13 seconds it restores both, removes the Animator and stops the skip
    /// checker so a late skip press does nothing.
    /// </summary>
    IEnumerator CutSceneFirst()
    {
        Animator camAnim = Camera.main.gameObject.AddComponent<Animator>();
        camAnim.runtimeAnimatorController = cutsceneAnimController;
        DisableCamViewColliders();
        GameManager.Instance.DisableUserControl();
        camAnim.SetTrigger("StartCutScene");
        yield return new WaitForSeconds(13);

        GameManager.Instance.EnableUserControl();
        if (camAnim != null)
            Destroy(camAnim);
        EnableCamViewColliders();
        StopCoroutine(skipCutsceneCheckerCoroutine);
        yield return null;
    }

    /// <summary>
    /// Polls Skip every frame. On a skip it stops the cutscene coroutine, restores colliders and
    /// control, forces the full-view camera and removes the cutscene Animator from the camera.
    /// </summary>
    IEnumerator SkipCutsceneChecker()
    {
        while (!GameManager.Instance.Skip())
        {
            yield return null;
        }

        if (firstVisitCutsceneCoroutine != null)
        {
            Animator camAnim = Camera.main.gameObject.GetComponent<Animator>();
            StopCoroutine(firstVisitCutsceneCoroutine);
            EnableCamViewColliders();
            fullViewCam.ForcedActivation();
            GameManager.Instance.EnableUserControl();

            if (camAnim != null)
                Destroy(camAnim);
        }



        yield return null;
    }





    public override void LoadState()
    {
        base.LoadState();
        // The casts expect all three keys written by SaveStateToMemory. The table's active flag is
        // restored exactly as it was saved from table.activeSelf.
        if (savedState != null)
        {
            table.SetActive((bool)savedState["TableDestroyed"]);
            isMonsterDead = (bool)savedState["MonsterDead"];
            isCoalOnTheGround = (bool)savedState["CoalOnTheGround"];
        }


    }


    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("TableDestroyed", table.activeSelf);
        currentState.Add("MonsterDead", isMonsterDead);
        currentState.Add("CoalOnTheGround", isCoalOnTheGround);
        GameState.SaveState(ObjectID, currentState);
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();


        // The heart starts unusable and is re-enabled only when the monster is dead and the heart
        // has not been taken, through MoveHeartToFloorOnLoad.
        heartUsable.CanBeUsed = false;
        if (heartUsable.Deactivated)
        {
            heartItem.SetActive(false);
        }

        if (gombocMeseUsable.Deactivated)
        {
            gombocMeseItem.SetActive(false);
        }

        if (isMonsterDead)
        {
            pantryMonster.gameObject.SetActive(false);
        }

        if (coalBucketUsable.Deactivated)
        {
            coalInBucket.SetActive(false);
        }

        if (isMonsterDead && !heartUsable.Deactivated)
        {
            MoveHeartToFloorOnLoad();
        }

        if (isCoalOnTheGround)
        {
            MoveCoalToFloorOnLoad();
        }

        // Shows the advisor bible hint after 2 s unless it is already showing or has been read.
        if (!IsAdvisorBibleInfoActive && !IsAdvisorBibleInfoAlreadyRead)
        {
            ActivateAdvisorBibleWithDelay(2f);
        }

        if (isFirstVisitOnScene)
        {
            firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
            skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());

        }


    }

    public override void PlayerSelectedItemChanged()
    {
        base.PlayerSelectedItemChanged();
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    /// <summary>
    /// For the table, the use cursor appears only while one of the five food items is selected;
    /// every other object returns false here.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == tableUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Ham) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.Chicken) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.MeatBucket) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalCold) ||
            Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalHot);
        }


        return false;
    }

    /// <summary>
    /// When the pantry monster dies it drops the heart with physics, records the death for saving
    /// and cancels the advisor bible hint. The achievement is queued 2 s later and waits for
    /// narration to finish.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        if (enemy == pantryMonster)
        {
            DropItem(heartItem);
            isMonsterDead = true;
            CancelAdvisorBible();
            AchievementUnlock("ACH_MASTER_CHEF", 2f);
        }
        base.EnemyDied(enemy);
    }

    void AchievementUnlock(string achievementID, float delay = 0)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    /// <summary>
    /// Waits for the delay and then for narration to end, and unlocks the achievement only if it is
    /// not already unlocked, so repeated calls have no further effect.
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
}
