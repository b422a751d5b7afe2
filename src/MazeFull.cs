/*
 * Runs the full maze scene. In Start, trigger colliders write a target start position and Y
 * rotation into PersistentStateHelper, then navigate to a corner scene. Start also adds a
 * fog-of-war unit to the player and sends zombies at three-second intervals. Update either moves
 * normalCam after the player or ends map view on a click or touch. InspectOrUseObject handles
 * lamps, the fountain and its entrance: a coin opens the fountain through a timed coroutine, which
 * makes the entrance usable, and a rope there leads to the under-garden scene. Fog values and both
 * fountain flags are saved and restored through the scene state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MazeFull : SceneBase
{


    public GameObject mapCamRoot;
    public GameObject normalCam;

    /// <summary>
    /// Found in Awake and switched off for the whole of map view.
    /// </summary>
    private CameraViewTriggerMultipleCollider[] camColliders;

    public PlayerDetectorCollider triggerToCorner1_1;
    public PlayerDetectorCollider triggerToCorner1_2;
    public PlayerDetectorCollider triggerToCorner1_3;
    public PlayerDetectorCollider triggerToCorner2_1;
    public PlayerDetectorCollider triggerToCorner2_2;
    public PlayerDetectorCollider triggerToCorner2_3;
    public PlayerDetectorCollider triggerToCorner2_4;
    public PlayerDetectorCollider fountainAreaDetector;

    /// <summary>
    /// ShowMap sets this. A click or touch in Update, or a health change inside ShowMap, clears it.
    /// ShowMap's second loop runs until it is false.
    /// </summary>
    bool isMapView;
    public GameObject padreMapMarker;

    public GardenLamp[] lamps;
    FoW.FogOfWarUnit fowPadreUnit;
    GameObject fowForwardGo;
    FoW.FogOfWarUnit fowPadreUnitForward;
    /// <summary>
    /// Taken from normalCam in Awake; the follow code keeps the camera at this height.
    /// </summary>
    float normalCamYPos;
    /// <summary>
    /// Restored when map view ends. Using the fountain replaces it with the fountain camera's
    /// rotation, so a later map view returns to that angle.
    /// </summary>
    Quaternion normalCamRot;

    public GameObject corner1FogHelper;

    [Header("Fountain")]
    public UsableObject fountainUsableObject;
    public UsableObject fountainEntranceUsableObject;
    public Transform fountainCamTransform;
    public GameObject fountainPillar;
    public GameObject fountainBotWater;
    public GameObject fountainRippleEffect;
    public Material fountainBotRockMat;
    public GameObject sceneChangerToUnderGarden;
    public Zombie[] zombies;
    /// <summary>
    /// Set true when the player leaves the fountain area and false when the fountain is used.
    /// Update moves the camera only while it is true.
    /// </summary>
    public bool isFollow;

    public override void Awake()
    {
        base.Awake();
        // Unity's FindObjectsOfType returns only active objects, so colliders inactive at this
        // point are not in the array.
        camColliders = FindObjectsOfType<CameraViewTriggerMultipleCollider>();
        normalCamYPos = normalCam.transform.position.y;
        normalCamRot = normalCam.transform.rotation;
    }

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // The three Corner1 triggers also enable corner1FogHelper before leaving the scene; the
        // Corner2 triggers do not.
        triggerToCorner1_1.AddActionForPlayerEnters(() => {
            corner1FogHelper.SetActive(true);
            // The position and Y rotation are stored before NavigateToScene is called.
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(22.5f, 0.56f, 5.28f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 90;
            Player.Instance.NavigateToScene("Map_MazeCorner1");
        });

        triggerToCorner1_2.AddActionForPlayerEnters(() => {
            corner1FogHelper.SetActive(true);

            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(24.14f, 0.533f, -24.726f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 0;
            Player.Instance.NavigateToScene("Map_MazeCorner1");
        });

        triggerToCorner1_3.AddActionForPlayerEnters(() => {
            corner1FogHelper.SetActive(true);

            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(54.06f, 0.533f, -24.057f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = -23;
            Player.Instance.NavigateToScene("Map_MazeCorner1");
        });

        triggerToCorner2_1.AddActionForPlayerEnters(() => {
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(54.77f, 0.4f, 13.72f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 180;
            Player.Instance.NavigateToScene("Map_MazeCorner2");
        });

        triggerToCorner2_2.AddActionForPlayerEnters(() => {
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(33.32f, 0.4f, 13.06f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 180;
            Player.Instance.NavigateToScene("Map_MazeCorner2");
        });

        triggerToCorner2_3.AddActionForPlayerEnters(() =>
        {
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(24.91f, 0.4f, 6.7f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 171;
            Player.Instance.NavigateToScene("Map_MazeCorner2");
        });

        triggerToCorner2_4.AddActionForPlayerEnters(() =>
        {
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(24.67f, 0.4f, -25.27f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 42.46f;
            Player.Instance.NavigateToScene("Map_MazeCorner2");
        });

        // Leaving the fountain area is what turns camera follow on.
        fountainAreaDetector.AddActionForPlayerExit(() => {
            isFollow = true;
        });

        Player.Instance.ControlMaxDistanceOfMovement(40);
        // The fog unit is added to the player at runtime with a 180-degree angle and a radius of
        // 17; Update later eases the radius.
        fowPadreUnit = Player.Instance.gameObject.AddComponent<FoW.FogOfWarUnit>();
        fowPadreUnit.angle = 180; fowPadreUnit.radius = 17;

        fountainEntranceUsableObject.CanBeUsed = false;
        StartCoroutine(ZombieEncounter());
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (isMapView == true)
        {
            // Any mouse press or touch clears the flag, and ShowMap's waiting loop then restores
            // the normal view.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                isMapView = false;
            }
        }
        else
        {
            if (isFollow)
            {
                // Keeps the camera 7 units along +z from the player, at the height captured in
                // Awake.
                normalCam.transform.position = new Vector3(Player.Instance.transform.position.x, normalCamYPos, Player.Instance.transform.position.z + 7);
                // Eases toward 29 while the player uses the light, or 17 otherwise. At 60 fps the
                // factor is 0.05, so 17 grows to 17.6 on the first frame.
                fowPadreUnit.radius = Mathf.Lerp(fowPadreUnit.radius, Player.Instance.IsUsingLight() ? 29f : 17f, Time.deltaTime * 3);
            }
        }
    }

    IEnumerator ZombieEncounter()
    {
        for (int i = 0; i < zombies.Length; i++)
        {
            Zombie z = zombies[i];
            if (z != null && z.IsAlive)
            {
                z.AttackPlayer();
            }
            // Same one-at-a-time sending as the corner scene, but three seconds apart; skipped
            // zombies still take their wait.
            yield return new WaitForSeconds(3);
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // The return after the first matching lamp means a lamp is never also checked against the
        // fountain objects.
        foreach (GardenLamp l in lamps)
        {
            if (l.gameObject == selectedObject)
            {
                SuperInvoke.Run(() =>
                {
                    l.TurnOn();
                }, 1);
                return;
            }
        }

        
        if (selectedObject == fountainUsableObject.gameObject)
        {
            isFollow = false;
            // Any use of the fountain stops the follow and moves the camera to the fountain view
            // over one second, even without a coin.
            LeanTween.move(normalCam, fountainCamTransform, 1);
            normalCamRot = fountainCamTransform.rotation;

            // The coin is consumed and the fountain is marked Deactivated, which is the flag that
            // gets saved.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Coin))
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                fountainUsableObject.CanBeUsed = false;
                fountainUsableObject.Deactivated = true;
                StartCoroutine(OpenFountain());
            }
            else
            {
                PlayNarration("IShouldWishSomething");
            }
        }
        else if (selectedObject == fountainEntranceUsableObject.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Rope))
            {
                PlayNarration("ICanClimbDownWithRope");
                // The item removal and scene change run 1.8 seconds after the narration starts.
                SuperInvoke.Run(() =>
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    fountainEntranceUsableObject.Deactivated = true;

                    PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-8.38f, 8.35f, -2.9f);
                    PersistentStateHelper.TargetScenePlayerStartYRotation = 0;
                    Player.Instance.NavigateToScene("Map_UnderGarden");
                }, 1.8f);

            }
            else
            {
                PlayNarration("ItIsTooDeep");
            }
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // The fog byte array is Base64-encoded so it can be kept in the state as a string.
        string fowSaveString = Convert.ToBase64String(FoW.FogOfWar.current.fogValues);
        currentState.Add("FOW", fowSaveString);
        currentState.Add("Fountain", fountainUsableObject.Deactivated);
        currentState.Add("FountainEntrance", fountainEntranceUsableObject.Deactivated);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();
        // With no saved state, the fog and fountain objects keep their scene defaults.
        if (savedState == null) return;

        if (savedState.ContainsKey("FOW"))
        {
            var fowSaveString = (string)savedState["FOW"];
            // A null or empty string leaves the current fog values unchanged.
            if (fowSaveString != null && fowSaveString.Length > 0)
                FoW.FogOfWar.current.fogValues = Convert.FromBase64String(fowSaveString);
        }
        

        fountainUsableObject.Deactivated = (bool)savedState["Fountain"];
        fountainEntranceUsableObject.Deactivated = (bool)savedState["FountainEntrance"];
        // An opened fountain restores the full open look; a used entrance also enables the
        // scene changer.
        if (fountainUsableObject.Deactivated)
        {
            FountainOpenState();
        }
        if (fountainEntranceUsableObject.Deactivated)
        {
            sceneChangerToUnderGarden.SetActive(true);
        }
    }

    public override void PlayerSelectedItemChanged()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MazeMap))
        {
            StartCoroutine(ShowMap());
        }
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

    void FountainOpenState()
    {
        // A zero-duration tween sets the pillar's end height without the animation, unlike the
        // timed rise in OpenFountain.
        LeanTween.moveY(fountainPillar, 5f, 0);
        ChangeFountainWaterMat();

        fountainRippleEffect.SetActive(false);

        fountainEntranceUsableObject.CanBeUsed = true;
    }

    IEnumerator OpenFountain ()
    {
        // The sequence takes 1 s, ripple on, 6 s, then the shake and tweens for camShake.Duration,
        // the material swap, 4 s, ripple off, and finally the entrance becomes usable. That is 11
        // seconds plus the shake duration.
        yield return new WaitForSeconds(1f);
        fountainRippleEffect.SetActive(true);
        yield return new WaitForSeconds(6f);

        // The shake component on normalCam sets the length of both tweens and of the wait that
        // follows.
        var camShake = normalCam.GetComponent<RFX4_CameraShake>();
        camShake.IsEnabled = true;
        LeanTween.moveY(fountainRippleEffect, -1.5f, camShake.Duration);
        LeanTween.moveY(fountainPillar, 4.5f, camShake.Duration).setEaseInQuart();
        yield return new WaitForSeconds(camShake.Duration);
        ChangeFountainWaterMat();
        yield return new WaitForSeconds(4f);
        fountainRippleEffect.SetActive(false);
        fountainEntranceUsableObject.CanBeUsed = true;
        PlayNarration("ThatsADeepHole");
        yield return null;


        
    }

    IEnumerator ShowMap ()
    {
        // Control and the canvas are disabled, and the view colliders hidden, before the camera
        // leaves.
        GameManager.Instance.DisableUserControl();
        GameManager.Instance.DisableInGameCanvas();
        isMapView = true;
        foreach (var item in camColliders)
        {
            item.gameObject.SetActive(false);
        }
        float moveTime = 1;
        LeanTween.move(normalCam, mapCamRoot.transform.position, moveTime);
        float elapsedTime = 0;
        while (elapsedTime < moveTime)
        {
            // Lerp's t is the elapsed time, so each frame covers a growing share of the rotation
            // still left. At 0.5 s, half of that frame's remaining angle is closed.
            normalCam.transform.rotation = Quaternion.Lerp(normalCam.transform.rotation, mapCamRoot.transform.rotation, elapsedTime);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        GameManager.Instance.DisableInGameCanvas();
        mapCamRoot.SetActive(true);
        normalCam.GetComponent<FoW.FogOfWar>().enabled = false;
        padreMapMarker.transform.position = Player.Instance.transform.position + new Vector3(0, 3f, 0);
        // Health is captured when the map opens, so any later change, such as damage, closes the
        // map.
        int pHealth = Player.Instance.Health;
        while (isMapView)
        {
            if (Player.Instance.Health != pHealth)
                isMapView = false;

            yield return new WaitForEndOfFrame();
        }
        // The marker is parked well below the scene whenever the map is closed.
        padreMapMarker.transform.position = new Vector3(0, -100f, 0);
        normalCam.GetComponent<FoW.FogOfWar>().enabled = true;
        mapCamRoot.SetActive(false);
        foreach (var item in camColliders)
        {
            item.gameObject.SetActive(true);
        }
        // The camera returns to the follow position and the stored rotation before control and the
        // canvas come back.
        normalCam.transform.position = new Vector3(Player.Instance.transform.position.x, normalCamYPos, Player.Instance.transform.position.z + 7);
        normalCam.transform.rotation = normalCamRot;
        GameManager.Instance.EnableUserControl();
        GameManager.Instance.EnableInGameCanvas();
        yield return null;
    }

    void ChangeFountainWaterMat ()
    {
        // The bottom water's renderer gets the rock material, used both in the live opening and
        // when restoring an opened fountain.
        var t = fountainBotWater.GetComponent<MeshRenderer>();
        t.material = fountainBotRockMat;
    }
}
