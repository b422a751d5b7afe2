/*
 * Maps each abstract controller input to a button sprite for the connected pad, loading a whole
 * icon set from Resources on demand. Get answers from a static cache and, on a miss, calls
 * LoadIcons, which reads the name of Rewired player 0's first joystick and hands off to one of
 * four loaders that clear the cache and refill it with all seventeen entries. The cache is static,
 * so it persists across scenes and is shared by every caller. Loading needs Rewired ready and a
 * joystick on player 0; otherwise an error is logged and the cache is left as it was.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public static class ControllerIcons {

    /// <summary>
    /// Values are explicit, 0 to 16, and Unity serializes enum fields as their numbers, so
    /// inspector choices stay tied to the same icon if entries are reordered.
    /// </summary>
    public enum InputIcon {
        LeftStick = 0,
        RightStick = 1,
        ActionBottom1 = 2,
        ActionBottom2 = 3,
        ActionTop1 = 4,
        ActionTop2 = 5,
        LeftShoulder1 = 6,
        LeftShoulder2 = 7,
        RightShoulder1 = 8,
        RightShoulder2 = 9,
        DPad = 10,
        DPadUp = 11,
        DPadDown = 12,
        DPadLeft = 13,
        DPadRight = 14,
        Center1 = 15,
        Center2 = 16,
    }

    /// <summary>
    /// Format template for Resources paths: the name "360_A" becomes
    /// "Sprites/_ControllerIcons/360_A", relative to a Resources folder and without a file
    /// extension.
    /// </summary>
    private static string iconFolder = "Sprites/_ControllerIcons/{0}";
    /// <summary>
    /// Holds one controller family at a time; a value can be null when its sprite asset is missing,
    /// because Resources.Load returns null in that case.
    /// </summary>
    private static Dictionary<InputIcon, Sprite> controllerButtonIcons = new Dictionary<InputIcon, Sprite>();

    /// <summary>
    /// Does not throw on a missing key: it tries the cache, then reloads and retries, and returns
    /// null after logging an error.
    /// </summary>
    public static Sprite Get(InputIcon type) {
        // A cached key returns immediately, so once a set is loaded, connecting a different kind
        // of pad does not change the icons unless LoadIcons is called again.
        if (controllerButtonIcons.ContainsKey(type)) {
            return controllerButtonIcons[type];
        }

        // A miss can only happen while the cache is empty, since every loader adds all seventeen
        // keys; this call fills it when a joystick is available.
        LoadIcons();

        if (controllerButtonIcons.ContainsKey(type)) {
            return controllerButtonIcons[type];
        }

        // Reached when LoadIcons could not load, for example because Rewired is not ready or no
        // joystick is assigned; the caller gets null and can try again on a later frame.
        Debug.LogError("ControllerIcons.Get: icon NOT FOUND for " + type.ToString());
        return null;
    }

    /// <summary>
    /// Each successful call replaces the whole cache with the set chosen from the joystick name;
    /// any failure logs an error and leaves the cache unchanged.
    /// </summary>
    public static void LoadIcons() {
        if (ReInput.isReady) {
            Rewired.Player player = ReInput.players.GetPlayer(0);
            if (player != null) {
                // Only player 0 is consulted; with no joystick assigned to it, nothing is loaded
                // even if other players have pads.
                if (player.controllers.joystickCount == 0) {
                    Debug.LogError("ControllerIcons.LoadIcons: Rewired Player (0) NO joystick registered");
                } else {
                    // Only the first joystick's name decides the set; Contains is a case-sensitive
                    // substring test, and the branches are checked top to bottom, so the first
                    // match wins.
                    string joystickName = player.controllers.Joysticks[0].name;
                    if (joystickName.Contains("XBox 360")) {
                        LoadIconsForX360();
                    } else if (joystickName.Contains("XBox One")) {
                        LoadIconsForXBOne();
                    } else if (joystickName.Contains("PS4") || joystickName.Contains("PS3") || joystickName.Contains("DualShock")) {
                        LoadIconsForPS();
                    } else if (joystickName.Contains("Switch")) {
                        LoadIconsForSwitch();
                    } else if (joystickName.Contains("Steam")) {
                        // This branch and the fallback below load the same set as the second
                        // branch, so any pad whose name matches none of the checks gets those
                        // icons.
                        LoadIconsForXBOne();
                    } else {
                        LoadIconsForXBOne();
                    }
                }
            } else {
                Debug.LogError("ControllerIcons.LoadIcons: Rewired Player (0) not found");
            }
        } else {
            Debug.LogError("ControllerIcons.LoadIcons:, Rewired is NOT ready yet");
        }
    }

    private static void LoadIconsForX360() {
        // Clearing first is required because Dictionary.Add throws on an existing key, so
        // refilling over a previously loaded set would fail without it.
        controllerButtonIcons.Clear();
        controllerButtonIcons.Add(InputIcon.ActionBottom1, LoadIconSprite("360_A"));
        controllerButtonIcons.Add(InputIcon.ActionBottom2, LoadIconSprite("360_B"));
        controllerButtonIcons.Add(InputIcon.ActionTop1, LoadIconSprite("360_X"));
        controllerButtonIcons.Add(InputIcon.ActionTop2, LoadIconSprite("360_Y"));
        controllerButtonIcons.Add(InputIcon.LeftStick, LoadIconSprite("360_Left_Stick"));
        controllerButtonIcons.Add(InputIcon.RightStick, LoadIconSprite("360_Right_Stick"));
        controllerButtonIcons.Add(InputIcon.DPad, LoadIconSprite("360_Dpad"));
        controllerButtonIcons.Add(InputIcon.DPadDown, LoadIconSprite("360_Dpad_Down"));
        controllerButtonIcons.Add(InputIcon.DPadUp, LoadIconSprite("360_Dpad_Up"));
        controllerButtonIcons.Add(InputIcon.DPadLeft, LoadIconSprite("360_Dpad_Left"));
        controllerButtonIcons.Add(InputIcon.DPadRight, LoadIconSprite("360_Dpad_Right"));
        controllerButtonIcons.Add(InputIcon.Center1, LoadIconSprite("360_Back"));
        controllerButtonIcons.Add(InputIcon.Center2, LoadIconSprite("360_Start"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder1, LoadIconSprite("360_LT"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder2, LoadIconSprite("360_LB"));
        controllerButtonIcons.Add(InputIcon.RightShoulder1, LoadIconSprite("360_RT"));
        controllerButtonIcons.Add(InputIcon.RightShoulder2, LoadIconSprite("360_RB"));
    }

    private static void LoadIconsForXBOne() {
        controllerButtonIcons.Clear();
        controllerButtonIcons.Add(InputIcon.ActionBottom1, LoadIconSprite("XboxOne_A"));
        controllerButtonIcons.Add(InputIcon.ActionBottom2, LoadIconSprite("XboxOne_B"));
        controllerButtonIcons.Add(InputIcon.ActionTop1, LoadIconSprite("XboxOne_X"));
        controllerButtonIcons.Add(InputIcon.ActionTop2, LoadIconSprite("XboxOne_Y"));
        controllerButtonIcons.Add(InputIcon.LeftStick, LoadIconSprite("XboxOne_Left_Stick"));
        controllerButtonIcons.Add(InputIcon.RightStick, LoadIconSprite("XboxOne_Right_Stick"));
        controllerButtonIcons.Add(InputIcon.DPad, LoadIconSprite("XboxOne_Dpad"));
        controllerButtonIcons.Add(InputIcon.DPadDown, LoadIconSprite("XboxOne_Dpad_Down"));
        controllerButtonIcons.Add(InputIcon.DPadUp, LoadIconSprite("XboxOne_Dpad_Up"));
        controllerButtonIcons.Add(InputIcon.DPadLeft, LoadIconSprite("XboxOne_Dpad_Left"));
        controllerButtonIcons.Add(InputIcon.DPadRight, LoadIconSprite("XboxOne_Dpad_Right"));
        controllerButtonIcons.Add(InputIcon.Center1, LoadIconSprite("XboxOne_Windows"));
        controllerButtonIcons.Add(InputIcon.Center2, LoadIconSprite("XboxOne_Menu"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder1, LoadIconSprite("XboxOne_LT"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder2, LoadIconSprite("XboxOne_LB"));
        controllerButtonIcons.Add(InputIcon.RightShoulder1, LoadIconSprite("XboxOne_RT"));
        controllerButtonIcons.Add(InputIcon.RightShoulder2, LoadIconSprite("XboxOne_RB"));
    }

    /// <summary>
    /// Same shape as the other loaders: clear, then one Add per InputIcon, each with its own sprite
    /// name.
    /// </summary>
    private static void LoadIconsForPS() {
        controllerButtonIcons.Clear();
        controllerButtonIcons.Add(InputIcon.ActionBottom1, LoadIconSprite("PS4_Cross"));
        controllerButtonIcons.Add(InputIcon.ActionBottom2, LoadIconSprite("PS4_Circle"));
        controllerButtonIcons.Add(InputIcon.ActionTop1, LoadIconSprite("PS4_Square"));
        controllerButtonIcons.Add(InputIcon.ActionTop2, LoadIconSprite("PS4_Triangle"));
        controllerButtonIcons.Add(InputIcon.LeftStick, LoadIconSprite("PS4_Left_Stick"));
        controllerButtonIcons.Add(InputIcon.RightStick, LoadIconSprite("PS4_Right_Stick"));
        controllerButtonIcons.Add(InputIcon.DPad, LoadIconSprite("PS4_Dpad"));
        controllerButtonIcons.Add(InputIcon.DPadDown, LoadIconSprite("PS4_Dpad_Down"));
        controllerButtonIcons.Add(InputIcon.DPadUp, LoadIconSprite("PS4_Dpad_Up"));
        controllerButtonIcons.Add(InputIcon.DPadLeft, LoadIconSprite("PS4_Dpad_Left"));
        controllerButtonIcons.Add(InputIcon.DPadRight, LoadIconSprite("PS4_Dpad_Right"));
        controllerButtonIcons.Add(InputIcon.Center1, LoadIconSprite("PS4_Share"));
        controllerButtonIcons.Add(InputIcon.Center2, LoadIconSprite("PS4_Options"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder1, LoadIconSprite("PS4_L2"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder2, LoadIconSprite("PS4_L1"));
        controllerButtonIcons.Add(InputIcon.RightShoulder1, LoadIconSprite("PS4_R2"));
        controllerButtonIcons.Add(InputIcon.RightShoulder2, LoadIconSprite("PS4_R1"));
    }

    private static void LoadIconsForSwitch() {
        controllerButtonIcons.Clear();
        controllerButtonIcons.Add(InputIcon.ActionBottom1, LoadIconSprite("Switch_B"));
        controllerButtonIcons.Add(InputIcon.ActionBottom2, LoadIconSprite("Switch_A"));
        controllerButtonIcons.Add(InputIcon.ActionTop1, LoadIconSprite("Switch_Y"));
        controllerButtonIcons.Add(InputIcon.ActionTop2, LoadIconSprite("Switch_X"));
        controllerButtonIcons.Add(InputIcon.LeftStick, LoadIconSprite("Switch_Left_Stick"));
        controllerButtonIcons.Add(InputIcon.RightStick, LoadIconSprite("Switch_Right_Stick"));
        controllerButtonIcons.Add(InputIcon.DPad, LoadIconSprite("Switch_Dpad"));
        controllerButtonIcons.Add(InputIcon.DPadDown, LoadIconSprite("Switch_Dpad_Down"));
        controllerButtonIcons.Add(InputIcon.DPadUp, LoadIconSprite("Switch_Dpad_Up"));
        controllerButtonIcons.Add(InputIcon.DPadLeft, LoadIconSprite("Switch_Dpad_Left"));
        controllerButtonIcons.Add(InputIcon.DPadRight, LoadIconSprite("Switch_Dpad_Right"));
        controllerButtonIcons.Add(InputIcon.Center1, LoadIconSprite("Switch_Square"));
        controllerButtonIcons.Add(InputIcon.Center2, LoadIconSprite("Switch_Home"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder1, LoadIconSprite("Switch_LT"));
        controllerButtonIcons.Add(InputIcon.LeftShoulder2, LoadIconSprite("Switch_LB"));
        controllerButtonIcons.Add(InputIcon.RightShoulder1, LoadIconSprite("Switch_RT"));
        controllerButtonIcons.Add(InputIcon.RightShoulder2, LoadIconSprite("Switch_RB"));
    }

    /// <summary>
    /// Loads synchronously on each call; a missing asset yields null, which is stored as-is in the
    /// cache and later returned by Get without the not-found error.
    /// </summary>
    private static Sprite LoadIconSprite(string name) {
        return Resources.Load<Sprite>(string.Format(iconFolder, name));
    }
}
