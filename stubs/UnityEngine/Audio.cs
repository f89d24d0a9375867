// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder sound: only its length is real.</summary>
    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples;
        [SerializeField] private int m_Frequency = 44100;

        /// <summary>Length in seconds: samples / frequency.</summary>
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    /// <summary>
    /// Plays nothing, but keeps Unity's timing: isPlaying is true from Play until the clip's length
    /// (divided by |pitch|) has passed in unscaled time, forever with loop; paused time does not count.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private float m_PanStereo;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;

        [NonSerialized] private bool playing;     // started (possibly still waiting out a delay)
        [NonSerialized] private bool paused;
        [NonSerialized] private float delayLeft;  // real seconds before the clip starts
        [NonSerialized] private float position;   // seconds of the clip played
        [NonSerialized] private int startFrame = -1;
        private const float Epsilon = 1e-4f;      // absorbs float drift of summed frame times

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float panStereo { get => m_PanStereo; set => m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        /// <summary>True while playing (also while a delayed play waits); false when paused or stopped.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || m_Clip == null) return false;
                return m_Loop || delayLeft > 0f || position < m_Clip.length;
            }
        }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (isActiveAndEnabled) Begin(delay);
            else Debug.LogWarning("Can not play a disabled audio source");
        }

        private void Begin(float delay)
        {
            if (m_Clip == null) return;
            playing = true;
            paused = false;
            delayLeft = Mathf.Max(0f, delay);
            position = 0f;
            startFrame = Time.frameCount;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            delayLeft = 0f;
            position = 0f;
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void UnPause()
        {
            if (playing && paused)
            {
                paused = false;
                startFrame = Time.frameCount;
            }
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake) Begin(0f);
        }

        private void OnDisable() => Stop();

        // Real time: the frame's unscaledDeltaTime, not counting the frame in which play began.
        private void Update()
        {
            if (!playing || paused || Time.frameCount == startFrame) return;
            float dt = Time.unscaledDeltaTime;
            if (delayLeft > 0f)
            {
                if (delayLeft > dt + Epsilon)
                {
                    delayLeft -= dt;
                    return;
                }
                dt = Mathf.Max(0f, dt - delayLeft);
                delayLeft = 0f;
            }
            if (m_Clip == null) return;
            position += dt * Mathf.Abs(m_Pitch);
            float length = m_Clip.length;
            if (position >= length - Epsilon)
            {
                if (m_Loop) position = length > 0f ? position % length : 0f;
                else Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Named float parameters only; the host may pre-set exposed names with SetFloat.</summary>
    public class AudioMixer : Object
    {
        [NonSerialized] private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (name != null && values.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }
}
