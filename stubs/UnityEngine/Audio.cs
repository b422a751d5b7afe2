// Stand-ins for Unity's audio components and clips: nothing is heard; a source keeps its clip,
// volume and other values, and counts as playing from Play until Stop or until a one-shot, or a
// non-looping clip, has run its length in game time.
using System;
using UnityEngine.Audio;

namespace UnityEngine {
    public enum AudioReverbPreset { Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User }

    public class AudioClip : Object {
        public float length { get; set; } = 1;
        public int samples => (int)(length * frequency);
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        float[] data = new float[0];
        /// <summary>
        /// The offset is ignored: data is read from its start, and SetData replaces all of it,
        /// whereas Unity reads and writes at offsetSamples.
        /// </summary>
        public bool GetData(float[] buffer, int offsetSamples) { Array.Copy(data, 0, buffer, 0, Math.Min(buffer.Length, data.Length)); return true; }
        public bool SetData(float[] buffer, int offsetSamples) { data = (float[])buffer.Clone(); return true; }
    }

    public class AudioSource : Behaviour {
        float playStarted = -1;
        float playEnds = -1;
        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public float spread { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        /// <summary>
        /// Setting time does nothing here; Unity seeks playback to the given time.
        /// </summary>
        public float time { get => isPlaying ? Mathf.Max(0, Time.time - playStarted) : 0; set { } }
        public bool isPlaying => playStarted >= 0 && (loop || playEnds < 0 || Time.time < playEnds) && !paused;
        bool paused;

        public void Play() => PlayDelayed(0);
        /// <summary>The delay is in samples at 44,100 Hz.</summary>
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);
        public void PlayDelayed(float delay) {
            paused = false;
            playStarted = Time.time + delay;
            playEnds = clip != null ? playStarted + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : playStarted;
        }
        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1);
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { LastOneShot = oneShot; }
        /// <summary>The last clip given to PlayOneShot (one-shots don't replace the source's clip).</summary>
        public AudioClip LastOneShot { get; private set; }
        public void Stop() { playStarted = -1; paused = false; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
    }

    public class AudioListener : Behaviour {
        static bool paused;
        static float master = 1;
        public static bool pause { get => paused; set => paused = value; }
        public static float volume { get => master; set => master = value; }
    }

    public class AudioReverbFilter : Behaviour {
        public AudioReverbPreset reverbPreset { get; set; }
        public float room { get; set; }
        public float reverbLevel { get; set; }
    }
}

namespace UnityEngine.Audio {
    /// <summary>Keeps exposed parameters, and the snapshot last transitioned to.</summary>
    public class AudioMixer : Object {
        readonly System.Collections.Generic.Dictionary<string, float> parameters = new System.Collections.Generic.Dictionary<string, float>();
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// Any name is accepted and true is returned; Unity returns false when the mixer exposes no
        /// parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
    public class AudioMixerGroup : Object {
        public AudioMixer audioMixer { get; set; }
    }
    public class AudioMixerSnapshot : Object {
        public AudioMixer audioMixer { get; set; }
        /// <summary>
        /// The snapshot takes over at once; Unity blends to it over timeToReach.
        /// </summary>
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.CurrentSnapshot = this; }
    }
}
