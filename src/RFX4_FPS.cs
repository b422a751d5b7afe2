/*
 * Counts frames over intervals of about one second and shows the last count as a whole-number FPS
 * label in the screen's top-left corner.
 */
using UnityEngine;

public class RFX4_FPS : MonoBehaviour
{
    float timeleft;     // Left time for current interval
    float fps;

    readonly GUIStyle guiStyleHeader = new GUIStyle();

    void Awake()
    {        
            guiStyleHeader.fontSize = 14;
            guiStyleHeader.normal.textColor = new Color(1, 1, 1);
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 30, 30),"FPS: "+(int)fps, guiStyleHeader);
    }

    int frames;

    void Update()
    {
        // Interval ended - update fps
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at 0, so the first frame ends an interval and shows 1. Intervals after
        // that run for 1 s.
        if (timeleft <= 0.0)
        {
            fps = frames;
            timeleft = 1f;
            frames = 0;
        }
    }
}
