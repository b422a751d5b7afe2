/*
 * Runs the greenhouse scene: a looping storm sound and a delayed voice line set the mood, six
 * player detectors make trees strike at the player, hidden spiders wait behind triggers, and the
 * plant boss is beaten by using the oilcan on it and then the torch. All tree strikes share one
 * cooldown timestamp, so a strike from any tree holds back every other tree for three seconds. The
 * boss usable's animation mode follows the selected item; it is set in Start and again whenever
 * inventory mode closes. Burning the boss kills it, lights the fire objects, switches off every
 * tree detector and runs a timed fade of the fire light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;
public class Greenhouse : SceneBase
{


    public Animator treeAnimator;

    public PlayerDetectorCollider tree4Path1Detector;
    public GameObject[] tree4AttackObjects;

    public PlayerDetectorCollider tree2Path1Detector;
    public PlayerDetectorCollider tree2Path2Detector;
    public GameObject[] tree2AttackObjects;
    public PlayerDetectorCollider tree1Path1Detector;
    public PlayerDetectorCollider tree1Path2Detector;
    public GameObject[] tree1AttackObjects;
    public PlayerDetectorCollider tree3Path2Detector;
    public GameObject[] tree3AttackObjects;
    public Zombie zombieCenter;
    public Zombie zombieNearBoss;
    public Spider spiderNearMaze;
    public Spider spiderNearGarden;
    public Spider spiderNearBoss;

    public GreenHouseMonster boss;

    public UsableObject bossUsable;

    public PlayerDetectorCollider smallSpiderNearGardenTrigger;
    public PlayerDetectorCollider smallSpiderNearMazeTrigger;
    public PlayerDetectorCollider smallSpiderNearBossTrigger;

    public GameObject[] fireObjects;

    public Light fireLight;

    /// <summary>
    /// Both sources are added in Awake rather than assigned in the inspector; the storm loop starts
    /// at once, while the tree hit source is only configured and is played later with a delay.
    /// </summary>
    AudioSource stormSound;
    AudioSource treeHitSound;

    /// <summary>
    /// Cooldown in seconds shared by all six tree detectors. lastTreeHitTime starts at 0, so no
    /// tree can strike until Time.time passes 3.
    /// </summary>
    float treeHitFrequency = 3;
    float lastTreeHitTime;


    /// <summary>
    /// Set only by the delayed oilcan callback in InspectOrUseObject and read by the delayed torch
    /// callback.
    /// </summary>
    bool bossIsOiled;

    public override void Awake()
    {
        base.Awake();
        stormSound = gameObject.AddComponent<AudioSource>();
        stormSound.clip = Resources.Load("Audio/storm") as AudioClip;
        stormSound.loop = true;
        stormSound.volume = 0.4f;
        stormSound.Play();

        treeHitSound = gameObject.AddComponent<AudioSource>();
        treeHitSound.clip = Resources.Load("Audio/Treehit") as AudioClip;
        treeHitSound.volume = 0.5f;
    }

    /// <summary>
    /// Called by name through Invoke in Start, so renaming this method stops the line from playing
    /// without any error.
    /// </summary>
    void SayPhrase()
    {
        Player.Instance.PlayPhrase(VoicePhraseCode.TheLordIsMyStrength);
    }

    public override void Start()
    {
        base.Start();
        // Each detector action runs while the player enters or stays in it, so only the cooldown
        // check limits strikes. Example: tree 4 strikes at t=10; tree 2's detector fires at t=12
        // and does nothing, since only 2 seconds passed; a fire at t=13.01 strikes, since 3.01 >
        // 3.
        tree4Path1Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree4Path1Hit");
                // Each attack object is on for 1.9 seconds; the foreach variable is captured fresh
                // per iteration, so each delayed lambda turns off its own object.
                foreach (var item in tree4AttackObjects)
                {
                    item.SetActive(true);
                    SuperInvoke.Run(() =>
                    {
                        item.SetActive(false);
                    }, 1.9f);
                }

                // The timestamp is recorded after the strike, which starts the shared cooldown for
                // every tree.
                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;

            }
        });

        tree2Path1Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree2Path1Hit");
                foreach (var item in tree2AttackObjects)
                {
                    item.SetActive(true);
                    SuperInvoke.Run(() =>
                    {
                        // Skips objects that were destroyed during the 1.9 second wait.
                        if (item != null)
                        {
                            item.SetActive(false);
                        }
                    }, 1.9f);
                }
                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;

            }
        });

        // Tree 2's path 1 and path 2 detectors use different animator triggers but switch the same
        // tree2AttackObjects array; tree 1 below is set up the same way.
        tree2Path2Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree2Path2Hit");
                foreach (var item in tree2AttackObjects)
                {
                    item.SetActive(true);
                    SuperInvoke.Run(() =>
                    {
                        if (item != null)
                        {
                            item.SetActive(false);
                        }
                    }, 1.9f);
                }
                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;
            }
        });

        tree1Path1Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree1Path1Hit");
                foreach (var item in tree1AttackObjects)
                {
                    item.SetActive(true);
                    SuperInvoke.Run(() =>
                    {
                        if (item != null)
                        {
                            item.SetActive(false);
                        }
                    }, 1.9f);
                }

                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;

            }
        });
        tree1Path2Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree1Path2Hit");
                foreach (var item in tree1AttackObjects)
                {
                    item.SetActive(true);

                    SuperInvoke.Run(() =>
                    {
                        if (item != null)
                        {
                            item.SetActive(false);
                        }
                    }, 1.9f);
                }
                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;

            }
        });
        tree3Path2Detector.AddActionForPlayerEntersOrStays(() =>
        {
            if ((Time.time - lastTreeHitTime) > treeHitFrequency)
            {
                treeAnimator.SetTrigger("Tree3Path2Hit");
                foreach (var item in tree3AttackObjects)
                {
                    item.SetActive(true);

                    SuperInvoke.Run(() =>
                    {
                        if (item != null)
                        {
                            item.SetActive(false);
                        }
                    }, 1.9f);
                }
                treeHitSound.PlayDelayed(0.1f);
                lastTreeHitTime = Time.time;

            }
        });

        MusicManager.Instance.SetBgMusicVolume(0.3f);
        Invoke("SayPhrase", 2);


        // Sets the boss usable's mode for the item selected when the scene starts.
        SetUseModeOfBossUsable();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // The selected item is checked at click time, but the result is applied after a delay. The
        // oilcan sets bossIsOiled after 1.5 s and the torch checks it after 1 s, so a torch used
        // within 0.5 s of the oilcan still finds the boss unoiled.
        if (selectedObject == bossUsable.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Oilcan))
            {
                SuperInvoke.Run(() =>
                {
                    bossIsOiled = true;
                    PlayNarration("ThePlantMonsterIsCovered");

                }, 1.5f);
            }
            else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Torch))
            {
                SuperInvoke.Run(() =>
                {
                    if (bossIsOiled)
                    {
                        BurnBoss();
                        // Once deactivated, SetUseModeOfBossUsable leaves the usable's mode
                        // unchanged.
                        bossUsable.Deactivated = true;
                    }
                    else
                    {
                        PlayNarration("ItDoesentCatchFire");
                    }
                }, 1f);
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    PlayNarration("ADisgustingHugePlantMonster");
                }, 1f);
            }
        }

    }

    /// <summary>
    /// Kills the boss and shows every fire object. It then disables the detectors' game objects so
    /// no tree strikes again, and starts the fire light fade.
    /// </summary>
    void BurnBoss()
    {
        boss.Die(Vector3.zero);

        foreach (var item in fireObjects)
        {
            item.SetActive(true);
        }
        DisableTreeDetectors();
        StartCoroutine(FireLightMethod());
    }

    void DisableTreeDetectors()
    {
        tree4Path1Detector.gameObject.SetActive(false);
        tree2Path1Detector.gameObject.SetActive(false);
        tree2Path2Detector.gameObject.SetActive(false);
        tree1Path1Detector.gameObject.SetActive(false);
        tree1Path2Detector.gameObject.SetActive(false);
        tree3Path2Detector.gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds the fire light for 13 seconds, then lowers its intensity by 2 per second until it is
    /// at or below 0.01, and hides it. Example: from intensity 3 the fade takes about 1.5 seconds,
    /// so the light is gone about 14.5 seconds after the burn.
    /// </summary>
    IEnumerator FireLightMethod()
    {
        fireLight.gameObject.SetActive(true);
        yield return new WaitForSeconds(13);

        while (fireLight.intensity > 0.01f)
        {
            fireLight.intensity -= Time.deltaTime * 2;
            yield return null;
        }
        fireLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs after saved items are applied. Each spider still present is hidden and shown again,
    /// attacking, when the player enters its trigger. A spider that is gone gets no trigger action,
    /// because Unity compares destroyed objects equal to null.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (spiderNearGarden != null)
        {
            spiderNearGarden.gameObject.SetActive(false);
            smallSpiderNearGardenTrigger.AddActionForPlayerEnters(() =>
            {
                // Checked again inside the action because the spider may be destroyed between
                // registration and the player entering the trigger.
                if (spiderNearGarden != null)
                {
                    if (spiderNearGarden.gameObject != null)
                    {
                        spiderNearGarden.gameObject.SetActive(true);
                        spiderNearGarden.AttackPlayer();

                    }
                }
            });
        }
        if (spiderNearMaze != null)
        {
            spiderNearMaze.gameObject.SetActive(false);
            smallSpiderNearMazeTrigger.AddActionForPlayerEnters(() =>
            {
                if (spiderNearMaze != null)
                {
                    if (spiderNearMaze.gameObject != null)
                    {
                        spiderNearMaze.gameObject.SetActive(true);
                        spiderNearMaze.AttackPlayer();

                    }
                }
            });
        }
        if (spiderNearBoss != null)
        {
            spiderNearBoss.gameObject.SetActive(false);
            smallSpiderNearBossTrigger.AddActionForPlayerEnters(() =>
            {
                if (spiderNearBoss != null)
                {
                    if (spiderNearBoss.gameObject != null)
                    {
                        spiderNearBoss.gameObject.SetActive(true);
                        spiderNearBoss.AttackPlayer();

                    }
                }
            });
        }

        // The centre zombie has no trigger and attacks as soon as the state is applied.
        if (zombieCenter != null)
        {
            zombieCenter.AttackPlayer();
        }


    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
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

    /// <summary>
    /// The selected item may have changed while the inventory was open, so the boss usable's mode
    /// is refreshed here.
    /// </summary>
    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
        SetUseModeOfBossUsable();

    }
    /// <summary>
    /// Maps the selected item to the use animation: Low for the oilcan, TorchFire for the torch,
    /// NoAnimUse otherwise.
    /// </summary>
    void SetUseModeOfBossUsable()
    {
        if (!bossUsable.Deactivated)
        {

            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Oilcan))
            {
                bossUsable.useMode = UsableObjectUseMode.Low;
            }
            else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Torch))
            {
                bossUsable.useMode = UsableObjectUseMode.TorchFire;
            }
            else
            {
                bossUsable.useMode = UsableObjectUseMode.NoAnimUse;
            }
        }
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();

    }

    /// <summary>
    /// Shows the use cursor only over the boss, and only while the torch or oilcan is selected;
    /// every other usable gets false.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == bossUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Torch) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Oilcan);
        }
        return false;
    }
}
