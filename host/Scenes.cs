// What each scene holds, one line a scene: the scene's main scripts, on one object, beside a
// main camera and an EventSystem, with their empty inspector fields filled by Placeholders.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace Host {
    public static class Scenes {
        /// <summary>The first scene of the build.</summary>
        public const string First = "SteamInit";

        public static void Register() {
            Scene(First, typeof(SteamManager), typeof(SteamInitSceneManager));
            Scene("MainMenuLoader", typeof(MainMenuLoader));
            Scene("MainMenu", typeof(MainMenu), typeof(ControllerNavigationHelper));
        }

        public static void Scene(string name, params Type[] scripts) => Engine.RegisterScene(name, () => Build(name, scripts));

        /// <summary>Makes a scene's objects; call it inside Engine.Build or a scene load, so they wake after it.</summary>
        public static GameObject Build(string name, params Type[] scripts) {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var root = new GameObject(name);
            foreach (Type script in scripts) root.AddComponent(script);
            foreach (Component c in root.GetComponents<Component>()) Placeholders.Fill(c);
            return root;
        }
    }
}
