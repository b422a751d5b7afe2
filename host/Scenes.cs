// What each scene holds, one line a scene: the scene's main scripts on one object, beside a main
// camera (with the camera effects the scripts look for on it) and an EventSystem; their empty
// inspector fields are filled by Placeholders, and Setup gives them the scene data that the
// scripts' comments say the scene holds (e.g. a dropdown's options).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using UnityStandIn;

namespace Host {
    public static class Scenes {
        /// <summary>The first scene of the build.</summary>
        public const string First = "SteamInit";

        public static void Register() {
            NarrationClips();
            ControllerIconSprites();
            Scene(First, typeof(SteamManager), typeof(SteamInitSceneManager));
            Scene("MainMenuLoader", typeof(MainMenuLoader));
            Scene("MainMenu", typeof(MainMenu), typeof(ControllerNavigationHelper), typeof(Rewired.InputManager))
                .Camera(typeof(CameraFilterPack_Atmosphere_Rain), typeof(CameraFilterPack_Film_ColorPerfection))
                .Setup<MainMenu>(m => {
                    Options(m.qualitySelector, "High", "Medium", "Low");
                    Options(m.controlTypeSelector, "Mouse", "Controller");
                    Options(m.languageSelector, "ENG", "IT", "DE", "SP", "RU", "FR", "PT");
                    Range(m.gammaSlider, -10, 10);
                    Range(m.initGammaSlider, -10, 10);
                    Range(m.sensitivitySlider, 1, 50);
                });
            Scene("Intro_Dream", typeof(IntroDream), typeof(AudioSource), typeof(AudioReverbFilter), typeof(Rewired.InputManager))
                .Camera(typeof(CameraFilterPack_Blur_Radial))
                .Setup<IntroDream>(i => { i.cameraMain = Camera.main.gameObject; i.narrationAudios = Prefabs.Clips(7); Subtitles(i.subtitleCanvas); });
            Scene("IntroVideo", typeof(IntroVideoManager), typeof(Rewired.InputManager))
                .Setup<IntroVideoManager>(v => {
                    // The video plays on awake, with its sound beside it.
                    v.videoPlayer.gameObject.AddComponent<AudioSource>();
                    v.videoPlayer.clip = new VideoClip { length = 65 };
                    v.videoPlayer.Play();
                    Subtitles(v.subtitleCanvas);
                });
            Scene("Purgatorium", typeof(Purgatorium)).Camera(typeof(CameraFilterPack_Film_ColorPerfection)).Setup<Purgatorium>(p => {
                p.musicManagerPrefab = Prefabs.Make("MusicManager", typeof(MusicManager));
                p.controllerInputManagerPrefab = Prefabs.Make("Rewired Input Manager", typeof(Rewired.InputManager));
                p.padreCharacter.SetActive(true);
                p.padreCharacter.AddComponent<Animator>();
                PurgatoriumMirror[] mirrors = { p.Mirror1, p.Mirror2, p.Mirror3, p.Mirror4 };
                for (int i = 0; i < mirrors.Length; i++) mirrors[i].index = i + 1;
                Prefabs.DeathCounter(p.deathCounterInventoryItem);
            });
            Scene("GameOverScene", typeof(GameOverScene));
            foreach (Type room in typeof(SceneBase).Assembly.GetTypes())
                if (room.IsSubclassOf(typeof(SceneBase))) Room(RoomScene(room), room);
            Room("Map_WC", typeof(SceneBase));
            Room("Map_Attic", typeof(Attic)).Setup<Attic>(a => {
                // The chest and the floor hatch stand in the attic.
                a.chest.SetActive(true);
                a.chest.AddComponent<ChestAttic>();
                a.floorDoor.SetActive(true);
                Placeholders.Fill(a.floorDoor.AddComponent<Door>());
            });
            Prefabs.AddResources();
        }

        /// <summary>A room: GameManager (with the prefabs it spawns) beside the room's own script, whose
        /// saved state goes under the scene's name and whose narration file is named after the scene
        /// (Resources/Narration/Scenes); its picture shows in the purgatory's mirrors.</summary>
        public static Entry Room(string name, Type room) {
            Resources.Hold("Sprites/_SavePointMapPics/" + name, new Sprite { name = name });
            return Scene(name, typeof(GameManager), room).Camera(typeof(CameraFilterPack_Film_ColorPerfection)).Setup<GameManager>(Prefabs.Fill)
                .Setup<SceneBase>(s => { s.ObjectID = name; s.narrationFileName = name.Substring("Map_".Length); });
        }

        /// <summary>What a room's own objects hold: a scene changer's confirm stone is a mesh with a box collider, on the layer that a click leaves the room by;
        /// the camera zones move the main camera.</summary>
        static void Fittings(GameObject room) {
            foreach (SceneChanger changer in room.GetComponentsInChildren<SceneChanger>(true)) {
                Placeholders.Fill(changer);
                if (changer.confirmToLeave.GetComponent<MeshRenderer>() == null) changer.confirmToLeave.AddComponent<MeshRenderer>();
                if (changer.confirmToLeave.GetComponent<BoxCollider>() == null) changer.confirmToLeave.AddComponent<BoxCollider>();
                changer.confirmToLeave.layer = LayerMask.NameToLayer("SceneLeaveConfirm");
            }
            foreach (CameraViewTriggerMultipleCollider zone in room.GetComponentsInChildren<CameraViewTriggerMultipleCollider>(true))
                zone.gameCamera = Camera.main.gameObject;
        }

        public class Entry {
            internal readonly List<Type> scripts = new List<Type>(), cameraEffects = new List<Type>();
            internal readonly List<Action<GameObject>> setups = new List<Action<GameObject>>();
            public Entry Camera(params Type[] effects) { cameraEffects.AddRange(effects); return this; }
            public Entry Setup<T>(Action<T> setup) where T : Component { setups.Add(root => setup(root.GetComponent<T>())); return this; }
        }

        public static Entry Scene(string name, params Type[] scripts) {
            var entry = new Entry();
            entry.scripts.AddRange(scripts);
            Engine.RegisterScene(name, () => Build(name, entry));
            return entry;
        }

        /// <summary>Makes a scene's objects; call it inside Engine.Build or a scene load, so they wake after it.</summary>
        public static GameObject Build(string name, Entry entry) {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            foreach (Type effect in entry.cameraEffects) camera.AddComponent(effect);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var root = new GameObject(name);
            foreach (Type script in entry.scripts) root.AddComponent(script);
            foreach (Component c in root.GetComponents<Component>()) Placeholders.Fill(c);
            foreach (Action<GameObject> setup in entry.setups) setup(root);
            // A room's objects stand at the top of the scene, beside the object with its scripts (which its narration moves to the player).
            if (root.GetComponent<SceneBase>() != null) {
                Fittings(root);
                foreach (Transform child in root.transform) child.SetParent(null, true);
            }
            return root;
        }

        /// <summary>The narration and voice clips that every room loads by name (SceneBase.LoadNarration) and the voice phrases (VoicePhrases), as blank clips.</summary>
        static void NarrationClips() {
            foreach (string id in new[] { "ItsLocked", "EeeCannotOpenIt", "GuessWhatItsLocked", "ThesePeople", "ThankYouMyLord", "AhhPotion",
                "IFeelBetter", "IWouldRatherNotSwallowDefeat", "SoManyMirrors", "ThisGuysReallyLoveMirrors", "IfILeanClose", "ThisIsAHoleRather",
                "IFeelAStrange", "SomethingIsMessing", "ItHasToBeThat", "NotAgainItHurts", "ItsNoUse", "YesThisIt", "AreYouSerious",
                "ThisIsNotTheCorrectMove", "DontMakeMeLaugh", "ThatWasFruitless" })
                Voice("Narration/Audio/", id);
            foreach (string id in new[] { "Nothing", "Nothing2", "Empty", "Ahhh", "HellsBells", "HolyCow", "BeGoneInTheNameOfGod",
                "AskAndYouShallReceive", "YouAreUnMadeBeast", "Rest1", "DontGetUp", "DieAgain", "YouAreDeadAgain", "BackToTheGrave",
                "AnotherOneBitesToDust", "Groovy", "ThatsTheBeesKnees", "ItJustNeedAPineOvercoat", "SonOfAMotherlessGoat", "JustAFleshwound",
                "TheLordIsMyStrenght", "ButYouLordDoNotBeFar" })
                Voice("Audio/", id);
        }

        /// <summary>The pad button icons that ControllerIcons loads by name, as blank sprites.</summary>
        static void ControllerIconSprites() {
            string buttons = "Left_Stick Right_Stick Dpad Dpad_Down Dpad_Up Dpad_Left Dpad_Right";
            foreach (string set in new[] { "360_A 360_B 360_X 360_Y 360_Back 360_Start 360_LT 360_LB 360_RT 360_RB",
                "XboxOne_A XboxOne_B XboxOne_X XboxOne_Y XboxOne_Windows XboxOne_Menu XboxOne_LT XboxOne_LB XboxOne_RT XboxOne_RB",
                "PS4_Cross PS4_Circle PS4_Square PS4_Triangle PS4_Share PS4_Options PS4_L2 PS4_L1 PS4_R2 PS4_R1",
                "Switch_B Switch_A Switch_Y Switch_X Switch_Square Switch_Home Switch_LT Switch_LB Switch_RT Switch_RB" }) {
                string prefix = set.Substring(0, set.IndexOf('_') + 1);
                foreach (string name in (set + " " + prefix + buttons.Replace(" ", " " + prefix)).Split(' '))
                    Resources.Hold("Sprites/_ControllerIcons/" + name, new Sprite { name = name });
            }
        }

        static void Voice(string folder, string id) {
            Resources.Hold(folder + id, new AudioClip { name = id });
            Resources.Hold(folder + "evil_" + id, new AudioClip { name = "evil_" + id });
        }

        /// <summary>The scene name of a room script, as the scripts load it: "Map_" and the class name.</summary>
        public static string RoomScene(Type room) =>
            room == typeof(Library1) ? "Map_Library_1" : room == typeof(BathRoom) ? "Map_Bathroom" : "Map_" + room.Name;

        /// <summary>A subtitle canvas, shown, with its text.</summary>
        static void Subtitles(GameObject canvas) {
            canvas.SetActive(true);
            var text = new GameObject("Subtitle");
            text.transform.SetParent(canvas.transform, false);
            text.AddComponent<TextMeshProUGUI>();
        }

        static void Options(TMP_Dropdown dropdown, params string[] texts) => dropdown.AddOptions(new List<string>(texts));

        /// <summary>A slider's range: gamma within Settings' clamp, aim sensitivity around its default of 25.</summary>
        public static void Range(UnityEngine.UI.Slider slider, float min, float max) {
            slider.minValue = min;
            slider.maxValue = max;
        }
    }
}
