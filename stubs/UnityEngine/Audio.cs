// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): nothing is heard; a clip that
// starts playing is logged as "sound: <clip name>".
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float clipLength;

        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        // In seconds.
        public float length
        {
            get { return clipLength; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        [SerializeField] float sourceVolume = 1f;

        // 0 to 1.
        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Math.Max(0f, Math.Min(1f, value)); }
        }

        // Logs the clip; a disabled source, one on an inactive object or one without a clip plays nothing.
        public void Play()
        {
            if (clip == null || !enabled || !gameObject.active)
                return;
            Debug.Log("sound: " + clip.name);
        }

        // A new source (or one switched on again) with playOnAwake plays its clip.
        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        // Plays the clip once at that point in the world.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null)
                return;
            Debug.Log("sound: " + clip.name);
        }
    }

    public class AudioListener : Behaviour
    {
        static float masterVolume = 1f;

        // The master volume, 0 to 1.
        public static float volume
        {
            get { return masterVolume; }
            set { masterVolume = Math.Max(0f, Math.Min(1f, value)); }
        }

        internal static void Reset()
        {
            masterVolume = 1f;
        }
    }
}
