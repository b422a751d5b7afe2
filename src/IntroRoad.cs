/*
 * Plays the road intro as six chained cutscene coroutines. Each cut records its number, clears
 * LeanTween's tweens, puts the camera and car at that cut's start transforms, tweens them and,
 * after fixed waits, starts the next cut. Cut6 ends by showing the loading canvas and starting
 * LoadNextScene. Awake adds and loads the car, car-stop and breathing audio sources, and Start
 * creates two camera shakes that are kept silent and faded in or out as the cuts need. Start also
 * slows time to a tenth until LoadNextScene restores it. Escape stops the running cut and its
 * sounds and jumps straight to a new game in Map_Attic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroRoad : MonoBehaviour
{
    public GameObject car;
    public GameObject mainCam;

    // car pos  
    public Transform cut1CarStartPos;
    public Transform cut1CarEndPos;
    public Transform cut2CarStartPos;
    public Transform cut2CarEndPos;
    public Transform cut3CarStartPos;
    public Transform cut3CarEndPos;
    public Transform cut4CarStartPos;
    public Transform cut4CarEndPos;
    public Transform cut5CarStartPos;
    public Transform cut5CarEndPos;

    public Transform padreEndPos;

    // cameraposition

    public Transform cut1CameraPos;
    public Transform cut2CameraPos;
    public Transform cut3CameraPos;
    public Transform cut4CameraPos;
    public Transform cut5CameraPos;
    public Transform cut6CameraStartPos;
    public Transform cut6CameraEndPos;
    public CameraPathAnimator cut6CampPathAnimator;
    public CameraPath cut6CampPath;

    // Enable disable
    public GameObject mansionRoot;
    public GameObject windows;
    public GameObject windowToClose;
    public GameObject padre;

    private int currentCut = 0;
    public GameObject l1;
    public GameObject l2;
    LTDescr carMovement;

    public CameraFilterPack_Blur_Focus blurEffect;

    public CameraFilterPack_Blur_Tilt_Shift_Hole tiltshiftEffect;

    AudioSource carSound;

    AudioSource carStopSound;

    AudioSource breathingSound;

    Animator carAnimator;

    Animator padreAnimator;

    // mansion
    public Light mansionDoorLight;
    public Light dirLightForMansion;
    public GameObject loadingCanvas;

    /// <summary>
    /// Both shake instances are kept across cuts so they can be faded in and out again rather than
    /// created anew.
    /// </summary>
    EZCameraShake.CameraShakeInstance shakeBreath;
    EZCameraShake.CameraShakeInstance shakeRun;

   

    private void Awake()
    {
        padreAnimator = padre.GetComponent<Animator>();
        mansionRoot.SetActive(false);
        windows.SetActive(false);
        padre.SetActive(false);

        // These sources are added at runtime. The engine and stop sounds get separate sources on
        // the car, so in Cut4 the stop sound plays over the running engine.
        breathingSound = mainCam.gameObject.AddComponent<AudioSource>();
        breathingSound.clip = Resources.Load("Audio/320345__soundmaker__dino-hiss-dragon-roar") as AudioClip;
        
        carSound = car.AddComponent<AudioSource>();
        carSound.clip = Resources.Load("Audio/PadreCarRunning") as AudioClip;
        carSound.volume = 0.3f;

        carStopSound = car.AddComponent<AudioSource>();
        carStopSound.clip = Resources.Load("Audio/CarStop") as AudioClip;

        // Found in the car's children. Cut5 fires its "Stop" trigger.
        carAnimator = car.GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // Each shake is silenced at once with a zero-length fade out. DeleteOnInactive is false,
        // so the shaker keeps the instance while it is faded out and a later StartFadeIn can bring
        // it back.
        shakeBreath = EZCameraShake.CameraShaker.Instance.StartShake(0.3f, .3f, 3, new Vector3(0f, 0.2f, 0f), new Vector3(0, 0, 0));
        shakeBreath.StartFadeOut(0);
        shakeBreath.DeleteOnInactive = false;

        shakeRun = EZCameraShake.CameraShaker.Instance.Shake(EZCameraShake.CameraShakePresets.RoughDriving);
        shakeRun.StartFadeOut(0);
        shakeRun.DeleteOnInactive = false;

        // WaitForSeconds uses scaled time. While timeScale stays 0.1, Cut2's 3-second wait spans
        // 30 real seconds.
        Time.timeScale = 0.1f;

        StartCoroutine(Cut1());
    }

    

    IEnumerator Cut1()
    {
        currentCut = 1;
        // reset cancels every running tween, so nothing left over from an earlier cut keeps moving
        // the camera or car.
        LeanTween.reset();
        // Cut3 parents the camera to cut3CameraPos. Unparenting here and in Cut4 stops it from
        // following that transform.
        mainCam.transform.SetParent(null);
        tiltshiftEffect.enabled = false;
        // l1 and l2 get this local z here and a different one in Cut3, with x and y kept.
        l1.transform.localPosition = new Vector3(l1.transform.localPosition.x, l1.transform.localPosition.y, -1.606f);
        l2.transform.localPosition = new Vector3(l2.transform.localPosition.x, l2.transform.localPosition.y, -1.606f);

        mansionRoot.SetActive(false);
        windows.SetActive(false);
        padre.SetActive(false);

        mainCam.transform.position = cut1CameraPos.position;
        mainCam.transform.forward = cut1CameraPos.forward;

        car.transform.position = cut1CarStartPos.position;
        car.transform.forward = cut1CarStartPos.forward;

        carSound.Play();
        breathingSound.Play();

        shakeBreath.StartFadeIn(0.5f);
        

        // The cut lasts 2.5 + 2 + 0.4 + 0.6 = 5.5 s, so this 5 s car move finishes before Cut2
        // resets the tweens.
        LeanTween.move(car, cut1CarEndPos.position, 5);
        
        yield return new WaitForSeconds(2.5f);
        // rotateY, rotateX, moveX, moveY and moveZ take absolute targets: the camera turns to 140
        // and then 200 degrees and moves to world x -10.5, y 1.2 and z 53. The z move starts 0.4 s
        // after the others.
        LeanTween.rotateY(mainCam.gameObject, 140, 1.7f).setEaseInCubic();

        yield return new WaitForSeconds(2f);
        shakeBreath.StartFadeOut(0);
        // The breathing shake cuts out at once while the driving shake fades in over 0.1 s.
        shakeRun.StartFadeIn(0.1f);

        blurEffect.enabled = false;

        
        LeanTween.rotateY(mainCam.gameObject, 200f, 0.5f).setEaseInOutQuad();
        LeanTween.rotateX(mainCam.gameObject, 25, 0.5f).setEaseInOutQuad();
        LeanTween.moveY(mainCam.gameObject, 1.2f, 0.5f);
        LeanTween.moveX(mainCam.gameObject, -10.5f, 0.5f);
        yield return new WaitForSeconds(0.4f);
        LeanTween.moveZ(mainCam.gameObject, 53, 0.6f).setEaseInOutQuad();
        yield return new WaitForSeconds(0.6f);

        shakeRun.StartFadeOut(0);

        // StartCoroutine runs Cut2 up to its first yield right away, so Cut2's reset and
        // placements happen before the line after this one.
        StartCoroutine(Cut2());
        tiltshiftEffect.enabled = false;
        yield return null;
    }

    IEnumerator Cut2()
    {
        currentCut = 2;
        LeanTween.reset();

        blurEffect.enabled = false;
        mainCam.transform.position = cut2CameraPos.position;
        mainCam.transform.forward = cut2CameraPos.forward;

        car.transform.position = cut2CarStartPos.position;
        car.transform.forward = cut2CarStartPos.forward;

        // The camera drifts 0.5 units along its own right axis over the same 3 s as the car's
        // move.
        LeanTween.move(mainCam.gameObject, mainCam.transform.position + mainCam.transform.right * 0.5f, 3);
        LeanTween.move(car, cut2CarEndPos.position, 3);

        yield return new WaitForSeconds(3);

        StartCoroutine(Cut3());
        yield return null;
    }

    IEnumerator Cut3()
    {
        currentCut = 3;
        LeanTween.reset();
        l1.transform.localPosition = new Vector3(l1.transform.localPosition.x, l1.transform.localPosition.y, -2.806f);
        l2.transform.localPosition = new Vector3(l2.transform.localPosition.x, l2.transform.localPosition.y, -2.806f);

        // Parenting and zeroing the local pose makes the camera take cut3CameraPos's position and
        // rotation and follow it if it moves.
        mainCam.gameObject.transform.SetParent(cut3CameraPos);
        mainCam.gameObject.transform.localPosition = Vector3.zero;
        mainCam.gameObject.transform.localRotation = Quaternion.identity;

        car.transform.position = cut3CarStartPos.position;
        car.transform.forward = cut3CarStartPos.forward;

        // The driving shake returns at half magnitude for this cut.
        shakeRun.ScaleMagnitude = 0.5f;
        shakeRun.StartFadeIn(1f);
        LeanTween.move(car, cut3CarEndPos.position, 4);

        mansionRoot.SetActive(true);

        // The cut moves on after 2.5 s, so Cut4's reset cancels the rest of the 4 s car move.
        yield return new WaitForSeconds(2.5f);

        shakeRun.StartFadeOut(0);

        StartCoroutine(Cut4());
        yield return null;
    }

    IEnumerator Cut4()
    {
        currentCut = 4;
        LeanTween.reset();
        mainCam.transform.SetParent(null);

        mainCam.transform.position = cut4CameraPos.position;
        mainCam.transform.forward = cut4CameraPos.forward;

        mansionRoot.SetActive(false);
        windows.SetActive(true);

        car.transform.position = cut4CarStartPos.position;
        car.transform.forward = cut4CarStartPos.forward;

        LeanTween.move(car, cut4CarEndPos.position, 3.2f);

        yield return new WaitForSeconds(0.6f);

        carStopSound.Play();
        // The volume is set just after Play, so the stop sound runs at 0.1 here. Cut5 raises it to
        // 1.
        carStopSound.volume = 0.1f;
       

        yield return new WaitForSeconds(0.6f);

        // The window's 0.4 s turn to -90 matches the following 0.4 s wait, so it completes. The
        // cut ends after 1.6 s, before the car's 3.2 s move finishes.
        LeanTween.rotateY(windowToClose, -90, 0.4f).setEaseInCubic();

        yield return new WaitForSeconds(0.4f);

        StartCoroutine(Cut5());
        yield return null;

    }

    IEnumerator Cut5()
    {
        currentCut = 5;
        LeanTween.reset();
        carSound.volume = 0.6f;
        carStopSound.volume = 1f;
        mainCam.transform.position = cut5CameraPos.position;
        mainCam.transform.forward = cut5CameraPos.forward;

        mansionRoot.SetActive(false);
        windows.SetActive(false);

        car.transform.position = cut5CarStartPos.position;
        car.transform.forward = cut5CarStartPos.forward;

        // The exponential ease-out slows the car into its stop while the animator's "Stop" trigger
        // fires. The camera rises 0.2 units over the same 2 s.
        LeanTween.move(car, cut5CarEndPos.position, 2f).setEaseOutExpo();
        carAnimator.SetTrigger("Stop");
        LeanTween.move(mainCam, mainCam.transform.position + new Vector3(0f, 0.2f, 0f), 2f);

        yield return new WaitForSeconds(1.4f);

        // Only the engine loop is stopped at 1.4 s; the stop sound from Cut4 is left playing.
        carSound.Stop();

        StartCoroutine(Cut6());
        yield return null;
    }

    IEnumerator Cut6()
    {
        currentCut = 6;
        LeanTween.reset();

        mansionDoorLight.intensity = 2.29f;
        dirLightForMansion.intensity = 2.2f;

        mansionRoot.SetActive(true);
        padre.SetActive(true);

        padreAnimator.SetTrigger("Stairs");

        // The camera starts from the pose of the path's point 2 before the path animator takes
        // over.
        mainCam.transform.position = cut6CampPath.GetPoint(2).transform.position;
        mainCam.transform.forward = cut6CampPath.GetPoint(2).transform.forward;

        cut6CampPathAnimator.Play();

        // The padre moves for 5 s. StairsStop fires at 5.6 s with Speed 1, and the loading canvas
        // shows at 8 s.
        LeanTween.move(padre, padreEndPos, 5);

        yield return new WaitForSeconds(5.6f);
        padreAnimator.SetTrigger("StairsStop");
        padreAnimator.SetFloat("Speed", 1f);
        yield return new WaitForSeconds(2.4f);

        loadingCanvas.SetActive(true);
        StartCoroutine(LoadNextScene());
        yield return null;
    }

    IEnumerator Cut6__()
    {
        currentCut = 6;
        LeanTween.reset();

        mansionDoorLight.intensity = 2.29f;
        dirLightForMansion.intensity = 2.2f;

        mainCam.transform.position = cut6CameraStartPos.position;
        mainCam.transform.forward = cut6CameraStartPos.forward;
       
        mansionRoot.SetActive(true);
        padre.SetActive(true);

        
        padreAnimator.SetTrigger("Stairs");

        LeanTween.move(mainCam.gameObject, cut6CameraEndPos, 4);
        LeanTween.rotateY(mainCam.gameObject, 19, 4);

        yield return new WaitForSeconds(5.1f);
        padreAnimator.SetTrigger("StairsStop");
        padreAnimator.SetFloat("Speed", 0f);

        yield return new WaitForSeconds(4f);

        yield return null;
    }

    IEnumerator Cut6_()
    {
        currentCut = 6;
        LeanTween.reset();

        mansionDoorLight.intensity = 2.29f;
        dirLightForMansion.intensity = 2.2f;

        mainCam.transform.position = cut6CameraStartPos.position;
        mainCam.transform.forward = cut6CameraStartPos.forward;
        mansionRoot.SetActive(true);

        padre.SetActive(true);

        float moveTime = 1.5f;

        yield return new WaitForSeconds(0.2f);

        LeanTween.move(mainCam.gameObject, cut6CameraEndPos.position, moveTime).setEaseOutCubic();

        yield return new WaitForSeconds(0.3f);

        float t = 0;
        Quaternion rot = mainCam.transform.rotation;
        while (t < 0.4f)
        {
            mainCam.transform.rotation = Quaternion.Slerp(rot, cut6CameraEndPos.rotation, (t / 0.6f));
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        padreAnimator.SetTrigger("Stairs");

        yield return new WaitForSeconds(1.1f);
        padreAnimator.SetTrigger("StairsStop");
        padreAnimator.SetFloat("Speed", 0f);

        loadingCanvas.SetActive(true);
        yield return null;
    }

    IEnumerator LoadNextScene()
    {
        // The new game is started, and the player start pose is written, before Map_Attic loads so
        // that scene can read them.
        GameState.StartNewGame();
        // The cuts' slow motion ends here, so the attic runs at normal speed.
        Time.timeScale = 1f;
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-5.330753f, 1.400002f, -8.861508f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = -30f;
        // A synchronous load in single mode, which replaces this scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Map_Attic");
        yield return null;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Stops whichever cut is running before it can chain into the next, then jumps to the
            // load.
            StopAllCoroutines();
            breathingSound.Stop();
            carSound.Stop();
            mainCam.GetComponentInChildren<AudioSource>().Stop();
            loadingCanvas.SetActive(true);
            StartCoroutine(LoadNextScene());
        }
    }

}
