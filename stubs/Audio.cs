// Stand-in for the Unity engine's sound and its microphone, not the engine or a device: a source
// "plays" by logging one line, and the microphone hands out clips of the asked length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            if (clip != null) Debug.Log(gameObject.name + " plays " + clip.name);
        }
    }

    public static class Microphone
    {
        static bool recording;
        static int recordings;

        /// <summary>One stand-in device; the host may set an empty list.</summary>
        public static string[] devices { get; set; } = { "Stand-in microphone" };

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) => minFreq = maxFreq = 0;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = true;
            return new AudioClip { name = "recording " + ++recordings, length = lengthSec };
        }

        public static bool IsRecording(string deviceName) => recording;
        public static void End(string deviceName) => recording = false;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer whose exposed float parameters are named when the host creates it.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        public AudioMixer(params string[] parameters)
        {
            foreach (var parameter in parameters) exposed[parameter] = 0;
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}
