/*
 * Plays the same two-second camera move from startCamPos to normalCamPos as the first corner
 * scene. Here the camViews objects stay hidden during the move and are shown again when it ends.
 * Using either garden lamp turns that lamp on one second later. Update adds nothing beyond the
 * base, and saving stores currentState under ObjectID.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.SceneManagement;



public class MazeCorner2 : SceneBase
{
    public GardenLamp lamp1;
    public GardenLamp lamp2;
    public Light dirLight;
    public Transform startCamPos;
    public Transform normalCamPos;
    public GameObject[] camViews;

    public override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        SetCamera();
    }

    private void SetCamera()
    {
        // Hiding the views first keeps them out of sight while the camera is still moving.
        for (int i = 0; i < camViews.Length; i++)
        {
            GameObject camView = camViews[i];
            camView.SetActive(false);
        }

        // The camera is snapped to the start pose before the tweens, so both tweens run from
        // there.
        Camera.main.gameObject.transform.position = startCamPos.position;
        Camera.main.gameObject.transform.rotation = startCamPos.rotation;
        LeanTween.move(Camera.main.gameObject, normalCamPos, 2);
        LeanTween.rotate(Camera.main.gameObject, normalCamPos.rotation.eulerAngles, 2);

        // The 2-second delay matches the tween duration, so the views reappear as the camera
        // reaches normalCamPos.
        SuperInvoke.Run(() =>
        {
            for (int i = 0; i < camViews.Length; i++)
            {
                GameObject camView = camViews[i];
                camView.SetActive(true);
            }
        }, 2);
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // The two checks are separate ifs, each compared against one lamp's GameObject. A use
        // turns on at most the lamp it matches, after one second.
        if (selectedObject == lamp1.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                lamp1.TurnOn();
            }, 1);
        }

        if (selectedObject == lamp2.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                lamp2.TurnOn();
            }, 1);
        }


    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Saves currentState after the base call, keyed by ObjectID.
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();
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
