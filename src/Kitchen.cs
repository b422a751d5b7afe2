/*
 * Runs a kitchen scene in which the lit candle keeps a creeping shadow hand at bay, and an oven
 * can be lit with a torch to turn cold coal into hot coal the player can take. Each frame, Update
 * compares the player's facing with the candle; inside the current angle window it starts a
 * coroutine that tweens the hand toward the candle, and the hand reaching it snuffs the candle and
 * starts repeated damage until the candle is relit. Trigger areas change that angle window or
 * pause the hand. InspectOrUseObject handles the door, oven, candle and coal dish. LoadState and
 * SaveStateToMemory persist the coal, oven and monster-size flags under matching keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;
using System;

public class Kitchen : SceneBase
{
    public UsableObject usableDoorToCorridor;
    public UsableObject ovenUsable;
    public UsableObject candleUsable; 
    public UsableObject coalUsable;
    public GameObject coalCold;
    public GameObject coalHot;
    public GameObject dishCoalEmpty;

    public GameObject shadowHand;
    public GameObject handTarget;
    public Transform idlePointShadowHand;

    public Door doorToCorridor;

    /// <summary>
    /// Enabled when the candle goes out. It is toggled against fadeInCruve so that only one of the
    /// two curves drives the candle light at a time.
    /// </summary>
    public RFX4_LightCurves candleLightFadeOutCurve;
    /// <summary>
    /// Added at runtime in Awake on the same object as the fade-out curve, and enabled when the
    /// candle is relit.
    /// </summary>
    private RFX4_LightCurves fadeInCruve;

    public ParticleSystem candleFireParticle;

    public ParticleSystem ovenFireParticleEffekt;

    public ParticleSystem coalFireEffect;

    public GameObject candleGlow;

    public PlayerDetectorCollider area1;
    public PlayerDetectorCollider area2;
    public PlayerDetectorCollider area3;
    public PlayerDetectorCollider area4;

    public GameObject tableCollider;

    public Texture shadowHandClosed;
    public Texture shadowHandOpen;

    private Coroutine moveShadowHand;
    private Coroutine shadowsAttackRutin;
    /// <summary>
    /// True while MoveShadowHand is running. Update uses it to avoid restarting the approach every
    /// frame.
    /// </summary>
    private bool isHandMovingTowardsTarget;

    /// <summary>
    /// Cleared while the player is inside area4 and set again when they leave. While false, Update
    /// neither starts nor hides the hand.
    /// </summary>
    private bool canMoveHand = false;

    public AudioClip candleOffSoundClip;

    private AudioSource candleOffSound;

    private AudioSource pantryMonsterSound;

    /// <summary>
    /// Grows by at most one step each time GrowPantryMonster runs, and is saved under the key
    /// "GombocSize".
    /// </summary>
    private int pantryMonsterSize;

    private bool isWhoTheHellNarationPlayed = false;

    public bool IS_DEV = false;

    private bool isOvenIgnited = false;
    private bool gotHotCoal = false;

    /// <summary>
    /// Upper bound in degrees of the player-to-candle rotation angle that lets the hand approach.
    /// The trigger areas rewrite this value.
    /// </summary>
    private float rotationAngleFirst = 100f;
    /// <summary>
    /// Lower bound of the same angle window. Its default of 250 is above the upper bound, so no
    /// angle qualifies until an area sets both values.
    /// </summary>
    private float rotationAngleSecond = 250f;


    public override void Awake()
    {
        base.Awake();
        // The snuff sound is played from the candle's target point, so it is heard from the
        // candle's position.
        candleOffSound = handTarget.AddComponent<AudioSource>();
        candleOffSound.clip = candleOffSoundClip;
        fadeInCruve = candleLightFadeOutCurve.gameObject.AddComponent<RFX4_LightCurves>();
        // Looks up the Light on the curve object and sets its intensity to 1.5.
        fadeInCruve.gameObject.GetComponent<Light>().intensity = 1.5f;
    }

    public override void Start()
    {
        base.Start();
        candleOffSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        ResetPlayerAnimAfterPantry();
        canMoveHand = true;

        // Each area sets the angle window for its part of the room. For example, in area2 the hand
        // approaches when the angle is from 6 up to but not including 120 degrees: 50 qualifies, 3
        // does not.
        area1.AddActionForPlayerEnters(() =>
        {
            rotationAngleFirst = 100f;
            rotationAngleSecond = 0;
        });

        area2.AddActionForPlayerEnters(() =>
        {
            rotationAngleFirst = 120f;
            rotationAngleSecond = 6;
        });

        area3.AddActionForPlayerEnters(() =>
        {
            rotationAngleFirst = 100f;
            rotationAngleSecond = 0;
        });

        area4.AddActionForPlayerEnters(() =>
        {
            canMoveHand = false;
        });
        area4.AddActionForPlayerExit(() =>
        {
            canMoveHand = true;
        });
    }

    private void GrowPantryMonster()
    {
        // Follows the stored size one step per call and never passes 2. With a stored value of 3
        // and a current size of 0, three calls give 1, 2, 2.
        if (Player.Instance.GetFromPersistentMemory("PantryMonsterSize") != null && pantryMonsterSize < 2)
        {
            if (pantryMonsterSize < (int)Player.Instance.GetFromPersistentMemory("PantryMonsterSize"))
            {
                pantryMonsterSize++;
            }
        }
    }

    //Reset player animation after pantry closed when he is in a crouch
    private void ResetPlayerAnimAfterPantry()
    {
        if (Player.Instance.GetComponent<Animator>().GetBool("Pulled"))
        {
            Player.Instance.GetComponent<Animator>().SetBool("Pulled", false);
        }
        LeanTween.reset();
    }

    //Check if player is looking at the target position or not
    bool IsLookingAt(Vector3 targetPos)
    {
        // Flattens the target to the player's height so that only the horizontal direction counts.
        Vector3 targetDir = (new Vector3(targetPos.x, Player.Instance.transform.position.y, targetPos.z) - Player.Instance.transform.position).normalized;

        Quaternion lookRotation = Quaternion.LookRotation(targetDir, Vector3.up);

        // A difference under 90 degrees means the target lies in the front half of the player's
        // view.
        return Mathf.Abs(Quaternion.Angle(lookRotation, Player.Instance.transform.rotation)) < 90f;
    }

    public override void Update()
    {
        base.Update();
        if (canMoveHand == true)
        {
            // The hand only hunts while the candle is lit. Once it is out, the hand is left alone.
            if(candleGlow.activeSelf == true)
            {
                // The player's rotation is compared with the candle object's own rotation, not
                // with the direction to the candle. Facing the table blocks the approach even
                // inside the window.
                if (Mathf.Abs(
                Quaternion.Angle(Player.Instance.transform.rotation, candleUsable.transform.rotation)) < rotationAngleFirst &&
                Mathf.Abs(
                Quaternion.Angle(Player.Instance.transform.rotation, candleUsable.transform.rotation)) >= rotationAngleSecond &&
                !IsLookingAt(tableCollider.transform.position))
                {
                    if (isHandMovingTowardsTarget == false)
                    {
                        // Stops any earlier coroutine so that two vibration sequences cannot
                        // overlap.
                        if (moveShadowHand != null)
                        {
                            StopCoroutine(moveShadowHand);
                        }
                        moveShadowHand = StartCoroutine(MoveShadowHand());
                        //вибрация
                    }
                }
                else
                {
                    if (shadowHand.activeSelf == true)
                    {
                        HideShadowHand();
                        //Уберем вибрацию, если она играет
                        if (Player.Instance.GetControllerVibration.enabled)
                        {
                            Player.Instance.GetControllerVibration.StopVibration();
                        }
                    }
                }
            }
        }

        // Stops the damage loop while the torch is lit. The coroutine reference is kept, so
        // CandleOff and CandleOn can stop it again safely.
        if (Player.Instance.torchObject.activeSelf && !candleGlow.activeSelf)
        {
            if (shadowsAttackRutin != null)
            {
                StopCoroutine(shadowsAttackRutin);
            }
        }
        // Re-evaluated every frame, so lighting or stowing the torch switches how the candle and
        // oven react on the very next use.
        if (Player.Instance.torchObject.activeSelf)
        {
            candleUsable.useMode = UsableObjectUseMode.TorchFire;
            ovenUsable.useMode = UsableObjectUseMode.TorchFire;
        }
        else
        {
            candleUsable.useMode = UsableObjectUseMode.NormalUse;
            ovenUsable.useMode = UsableObjectUseMode.NormalUse;
        }
    }

    private IEnumerator MoveShadowHand()
    {
        isHandMovingTowardsTarget = true;
        shadowHand.SetActive(true);
        LeanTween.cancel (shadowHand);
        // The hand keeps its own height and slides over 6 seconds to the candle target. It reaches
        // the target only if nothing cancels the tween first, and only then does CandleOff run.
        LeanTween.move(shadowHand, new Vector3(handTarget.transform.position.x, shadowHand.transform.position.y, handTarget.transform.position.z), 6f)
            .setOnComplete(CandleOff);
        // Pulses at 3, 4 and 5 seconds grow stronger as the hand closes in. The busy flag clears
        // at 6 seconds, together with the tween's end.
        yield return new WaitForSeconds(3f);
        //вибрация утихающая
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(false, true, 0.05f, 1.2f);
        }
        yield return new WaitForSeconds(1f);
        //вибрация утихающая
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(false, true, 0.075f, 1.2f);
        }
        yield return new WaitForSeconds(1f);
        //вибрация утихающая
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(false, true, 0.1f, 1f);
        }
        yield return new WaitForSeconds(1f);
        isHandMovingTowardsTarget = false;
        yield return null;
    }

    private IEnumerator ShadowsAttack()
    {
        while (!candleGlow.activeSelf)
        {
            // Deals 2 damage every 4 seconds for as long as the candle stays dark. Relighting ends
            // the loop on its next check, or at once through CandleOn.
            Player.Instance.GetHit(2, false);
            yield return new WaitForSeconds(4);
        }
        yield return null;
    }

    private void HideShadowHand()
    {
        if (moveShadowHand != null)
        {
            StopCoroutine(moveShadowHand);
        }

        // Cancelling the approach tween also drops its CandleOff callback, so a retreating hand
        // cannot snuff the candle.
        LeanTween.cancel(shadowHand);
        // Retreats over 2 seconds toward the idle point's z while keeping the target's x, then
        // hides itself.
        LeanTween.move(shadowHand, new Vector3(handTarget.transform.position.x, shadowHand.transform.position.y, idlePointShadowHand.transform.position.z), 2f)
              .setOnComplete(DeactivateShadowHand);
        isHandMovingTowardsTarget = false;
    }

    private void DeactivateShadowHand()
    {
        shadowHand.SetActive(false);
    }

    private void CandleOff()
    {
        StartCoroutine(TurnCandleOff());     
    }

    private IEnumerator TurnCandleOff()
    {
        // Shows the closed hand for 0.1 seconds as the grab before the candle goes out.
        ChangeShadowHandTexture(shadowHandClosed);
        yield return new WaitForSeconds(0.1f);
        Debug.Log("Candle Off");
        
        fadeInCruve.enabled = false;
        candleLightFadeOutCurve.enabled = true;
        candleFireParticle.loop = false;
        candleFireParticle.enableEmission = false;
        candleFireParticle.Stop();
        candleGlow.SetActive(false);
        if (!candleOffSound.isPlaying)
        {
            candleOffSound.Play();
        }
        // The hand retreats and reopens right after the grab.
        HideShadowHand();
        ChangeShadowHandTexture(shadowHandOpen);
        if(shadowsAttackRutin != null)
        {
            StopCoroutine(shadowsAttackRutin);
        }
        // Damage starts only if the torch is not lit at that moment. Update also stops it whenever
        // the torch is lit.
        if (!Player.Instance.torchObject.activeSelf)
        {
            shadowsAttackRutin = StartCoroutine(ShadowsAttack());
        }
        // The narration plays once per scene load, because the flag is not saved.
        if (!isWhoTheHellNarationPlayed)
        {
            PlayNarration("WhoTheHell", 1);
            isWhoTheHellNarationPlayed = true;
        }
        yield return null;
    }
        
    private void ChangeShadowHandTexture(Texture tex)
    {
        Projector proj = shadowHand.GetComponent<Projector>();
        proj.material.mainTexture = tex;
    }

    /// <summary>
    /// Restores the candle by reversing TurnCandleOff: it shows the glow, stops the damage loop,
    /// swaps the light curves back and restarts the flame particles.
    /// </summary>
    private void CandleOn()
    {
        candleGlow.SetActive(true);
        if (shadowsAttackRutin != null)
        {
            StopCoroutine(shadowsAttackRutin);
        }
        candleLightFadeOutCurve.enabled = false;
        fadeInCruve.enabled = true;
        candleFireParticle.loop = true;
        candleFireParticle.enableEmission = true;
        candleFireParticle.Play();
        candleGlow.SetActive(true);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        if (selectedObject == usableDoorToCorridor.gameObject)
        {
            doorToCorridor.Open();
            selectedObject.SetActive(false);
            // Leaving the room waits for the door's use delay, then sets the player's start pose
            // for the corridor scene before loading it.
            SuperInvoke.Run(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(1.84f, 0.76f, -6.73f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
                Player.Instance.NavigateToScene("Map_CorridorToDiningRoom");
            }, usableDoorToCorridor.UseDelay());
        }
        else if(selectedObject == ovenUsable.gameObject)
        {
            if (Player.Instance.torchObject.activeSelf == true)
            {
                // With the torch lit, the oven ignites at once. Any cold coal already in the dish
                // burns then, which leaves coalCold inactive for the narration check below.
                IgniteOven();
                SuperInvoke.Run(() =>
                {
                    // Checked after the use delay, so the oven is switched off as usable only if
                    // cold coal is showing at that point.
                    if (coalCold.activeSelf)
                    {
                        ovenUsable.Deactivated = true;
                    }
                }, ovenUsable.UseDelay());
            }
            if(coalCold.activeSelf == true)
            {
                // Range with ints excludes the upper bound, so 0 or 1 each pick one of the two
                // lines with equal odds.
                int random = UnityEngine.Random.Range(0, 2);
                if (random == 0)
                {
                    PlayNarration("TheStoveIsStillCold");
                }
                else
                {
                    PlayNarration("ItIsColderThanABrass");
                }
            }
            else if(isOvenIgnited == false)
            {
                PlayNarration("TheStoveIsReady");
            }      
        }
        else if(selectedObject == candleUsable.gameObject)
        {
            // Blocks repeat use until the delayed action has run and unlocks it.
            candleUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {  
                if (!candleGlow.activeSelf)
                {
                    CandleOn();
                }
                else
                {
                    PlayNarration("ItsNoUse");
                }
                candleUsable.CanBeUsed = true;
            }, candleUsable.UseDelay());
        }
        else if(selectedObject == coalUsable.gameObject)
        {
            coalUsable.CanBeUsed = false;
            SuperInvoke.Run(() => {
                // Placing cold coal takes it from the inventory. If the oven is already lit, the
                // coal burns 1.5 seconds later, through Invoke by method name.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CoalCold))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    coalCold.SetActive(true);
                    if (isOvenIgnited == true)
                    { 
                        //Burn coal but with a delay
                        Invoke("BurnCoal", 1.5f);
                    }
                }
                else
                {
                    // Hot coal can be taken only while the oven is lit and the hot coal is
                    // showing. Taking it also ends the dish and fire visuals and stops the oven
                    // flames from looping.
                    if(isOvenIgnited == true && coalHot.activeSelf == true)
                    {
                        Player.Instance.FoundNewInventoryItem(ItemCode.CoalHot);
                        gotHotCoal = true;                
                        dishCoalEmpty.SetActive(false);
                        coalHot.SetActive(false);
                        coalFireEffect.gameObject.SetActive(false);
                        ovenFireParticleEffekt.loop = false;
                    }

                    if (coalCold.activeSelf == true)
                    {
                        Player.Instance.FoundNewInventoryItem(ItemCode.CoalCold);
                        coalCold.SetActive(false);                      
                    }
                    else if (Player.Instance.Inventory.SelectedItem == null)
                    {
                        // The narration is passed the dish's use delay.
                        PlayNarration("Empty", coalUsable.UseDelay());
                    }
                    else
                    {
                        PlayWrongItemUsePhrase();
                    }
                }
                coalUsable.CanBeUsed = true;
            }, coalUsable.UseDelay());
        }
    }

    private void IgniteOven()
    {
        isOvenIgnited = true;
        ovenFireParticleEffekt.Play();
        if (coalCold.activeSelf)
        {
            BurnCoal();
        }
    }

    private void BurnCoal()
    {
        coalCold.SetActive(false);
        coalFireEffect.Play();
        // The hot coal appears half a second after the cold coal is hidden and the fire effect
        // starts.
        EnableSceneObjectWithDelay(coalHot, 0.5f);
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        GrowPantryMonster();
        // Keeps hot coal that has already been taken from showing again after a reload.
        if (gotHotCoal)
        {
            coalHot.SetActive(false);
        }
    }

    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            // Each key is cast straight to its type, so the saved state must hold every key
            // written by SaveStateToMemory.
            pantryMonsterSize = (int)savedState["GombocSize"];
            gotHotCoal = (bool)savedState["HotCoal"];
            isOvenIgnited = (bool)savedState["OvenIgnited"];
            coalCold.SetActive((bool)savedState["CoalColdActive"]);
            coalHot.SetActive((bool)savedState["CoalHotActive"]);
            // One saved flag restarts both the coal and the oven effects, although only the coal
            // effect's playing state was recorded.
            if((bool)savedState["Fire"])
            {
                coalFireEffect.Play();
                ovenFireParticleEffekt.Play();
            }
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // These keys must match the ones read in LoadState.
        currentState.Add("GombocSize", pantryMonsterSize);
        currentState.Add("HotCoal", gotHotCoal);
        currentState.Add("OvenIgnited", isOvenIgnited);
        currentState.Add("CoalColdActive", coalCold.activeSelf);
        currentState.Add("CoalHotActive", coalHot.activeSelf);
        currentState.Add("Fire", coalFireEffect.isPlaying);
        GameState.SaveState(ObjectID, currentState);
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

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
    }
}
