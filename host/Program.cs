// The start: Unity's part of starting the game, and no more. It registers each scene that the
// scripts load with the scene's main scripts (Scenes.cs), loads the first scene (the one holding
// SteamInitSceneManager) and runs frames until Application.Quit, or for the number of frames
// given on the command line. Without a count, frames are paced at 60 a second.
using System;
using System.Diagnostics;
using System.Threading;
using UnityStandIn;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
            Scenes.Register();
            Engine.LoadScene(Scenes.First);
            var clock = Stopwatch.StartNew();
            for (int i = 0; (frames < 0 || i < frames) && !Engine.HasQuit; i++) {
                Engine.Step();
                if (frames < 0) {
                    int wait = (int)(Engine.FramesRun * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            }
            Console.WriteLine("Stopped after " + Engine.FramesRun + " frames in scene '" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "'"
                + (Engine.HasQuit ? " (Application.Quit)" : ""));
            return 0;
        }
    }
}
