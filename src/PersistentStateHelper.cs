/*
 * Static fields that keep the next scene's player start pose and previous scene name across scene
 * loads.
 */
using UnityEngine;

public static class PersistentStateHelper
{
    public static Vector3 TargetScenePlayerStartPosition = Vector3.zero;
    public static float TargetScenePlayerStartYRotation;
    public static string PreviousSceneName = string.Empty;
}
