/*
 * Runs one scene's intro, lighting and zombie timing. Start snaps the main camera to startCamPos
 * and tweens it over two seconds to normalCamPos. It also starts a coroutine that sends each
 * listed zombie at the player, ten seconds apart. Every frame, lamp1's on/off state sets the
 * directional light's intensity and toggles the cursor light. Using lamp1 lights it one second
 * later. Loading with no saved state lights it at once.
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.SceneManagement;



public class MazeCorner1 : SceneBase
{
    /// <summary>
    /// Drives all lighting in Update; it is lit by use, or on load when there is no saved state.
    /// </summary>
    public GardenLamp lamp1;
    public Light dirLight;
    public Transform startCamPos;
    public Transform normalCamPos;
    public Zombie[] zombies;

    public override void Awake()
    {
        base.Awake();
    }

    IEnumerator ZombieEncounter ()
    {
        // The loop finishes after the last wait. With three zombies, attacks are sent at 0, 10 and
        // 20 seconds.
        for (int i = 0; i < zombies.Length; i++)
        {
            Zombie z = zombies[i];
            // A null or dead zombie is skipped, but the ten-second wait still runs, so the later
            // zombies keep their timing.
            if (z != null && z.IsAlive)
            {
                z.AttackPlayer();
            }
            yield return new WaitForSeconds(10);
        }
    }


    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Snapping first makes the tween start from the start pose, not wherever the camera was.
        Camera.main.gameObject.transform.position = startCamPos.position;
        Camera.main.gameObject.transform.rotation = startCamPos.rotation;
        // Move and rotate share the 2-second duration, so position and angle arrive together.
        LeanTween.move(Camera.main.gameObject, normalCamPos, 2);
        LeanTween.rotate(Camera.main.gameObject, normalCamPos.rotation.eulerAngles, 2);

        StartCoroutine(ZombieEncounter());
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // Intensity is 0.5 while lamp1 is on and 0.3 while it is off.
        dirLight.intensity = lamp1.IsOn ? 0.5f : 0.3f;
        // Runs every frame, so the cursor light follows the lamp as soon as it changes.
        if (!lamp1.IsOn)
        {
            GameManager.Instance.ActivateCursorLight();
        }
        else
        {
            GameManager.Instance.DeactivateCursorLight();
        }

    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // The match is on lamp1's GameObject. SuperInvoke runs the TurnOn lambda after a
        // one-second delay.
        if (selectedObject == lamp1.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                lamp1.TurnOn();
            }, 1);
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Stores currentState, as it stands after the base call, under this scene's ObjectID.
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();
        // Lights the lamp only when savedState is null; otherwise this method leaves lamp1 alone.
        if (savedState == null)
        {
            lamp1.TurnOn();
        }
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
