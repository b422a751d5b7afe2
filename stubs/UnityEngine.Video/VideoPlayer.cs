// Stand-in for UnityEngine.Video: nothing is shown; a player runs its clip's length in game time
// and raises loopPointReached at its end.
using UnityEngine;

namespace UnityEngine.Video {
    public class VideoClip : Object {
        public double length { get; set; } = 1;
    }

    public class VideoPlayer : Behaviour {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        bool playing;
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        /// <summary>
        /// Nothing here starts playback on awake, unlike Unity.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing;
        public double time { get; set; }
        public double length => clip != null ? clip.length : 0;
        public float playbackSpeed { get; set; } = 1;

        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0; }
        /// <summary>
        /// Completes at once, within the call; Unity prepares asynchronously and raises
        /// prepareCompleted later.
        /// </summary>
        public void Prepare() => prepareCompleted?.Invoke(this);

        void Update() {
            if (!playing) return;
            time += Time.deltaTime * playbackSpeed;
            if (time < length) return;
            if (isLooping) time = 0; else { playing = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
