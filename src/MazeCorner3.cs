/*
 * Sets up a scene that has only the camera intro. SetCamera hides every camViews object, snaps the
 * main camera to startCamPos, and tweens it to normalCamPos over two seconds. It then re-enables
 * the views after the same two seconds. Object use, loading and the inventory hooks add nothing
 * beyond the base calls. Saving stores currentState under ObjectID.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.SceneManagement;



public class MazeCorner3 : SceneBase
{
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

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        
    }

    private void SetCamera()
    {
        // The views are hidden for the length of the camera move; an empty camViews array just
        // skips both loops.
        for (int i = 0; i < camViews.Length; i++)
        {
            GameObject camView = camViews[i];
            camView.SetActive(false);
        }

        Camera.main.gameObject.transform.position = startCamPos.position;
        Camera.main.gameObject.transform.rotation = startCamPos.rotation;
        LeanTween.move(Camera.main.gameObject, normalCamPos, 2);
        LeanTween.rotate(Camera.main.gameObject, normalCamPos.rotation.eulerAngles, 2);

        // The delay equals the 2-second tween time, so the views return as the camera settles.
        SuperInvoke.Run(() =>
        {
            for (int i = 0; i < camViews.Length; i++)
            {
                GameObject camView = camViews[i];
                camView.SetActive(true);
            }
        }, 2);
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        // Only the base handling applies to used objects in this scene.
        base.InspectOrUseObject(selectedObject);
        
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Saves currentState under ObjectID after the base call.
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    /// <summary>
    /// Changing the selected item triggers nothing in this scene.
    /// </summary>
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
