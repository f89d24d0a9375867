// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Particles are only counted: each lives for main.startLifetime seconds of scaled time.
    /// While playing with emission enabled, emission.rateOverTime particles a second are emitted.
    /// </summary>
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }

            /// <summary>The constant: the mode stays constant, as curves made from a number are.</summary>
            internal float Sample()
            {
                return m_ConstantMax;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A handle onto the system: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool loop { get => system.m_Loop; set => system.m_Loop = value; }
            public bool playOnAwake { get => system.m_PlayOnAwake; set => system.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => system.m_StartLifetime; set => system.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => system.m_StartSpeed; set => system.m_StartSpeed = value; }
        }

        /// <summary>A handle onto the system: setting through a copy changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get => system.m_EmissionEnabled; set => system.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => system.m_RateOverTime; set => system.m_RateOverTime = value; }
        }

        private struct Particle
        {
            public float age, lifetime;
            public int bornFrame;
        }

        // Defaults as for a new system in Unity.
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;

        [NonSerialized] private List<Particle> particles = new List<Particle>();
        [NonSerialized] private bool playing;
        [NonSerialized] private float playTime;      // scaled seconds since Play
        [NonSerialized] private float emitCarry;     // fraction of a particle owed by rateOverTime
        [NonSerialized] private int playFrame = -1;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>True while any particle lives, or while playing and still emitting (looping, or within duration).</summary>
        public bool IsAlive() => particles.Count > 0 || (playing && (m_Loop || playTime < m_Duration));

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                particles.Add(new Particle { lifetime = m_StartLifetime.Sample(), bornFrame = Time.frameCount });
        }

        public void Play()
        {
            if (playing) return;
            playing = true;
            playTime = 0f;
            emitCarry = 0f;
            playFrame = Time.frameCount;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake) Play();
        }

        private void OnDisable()
        {
            playing = false;
            particles.Clear();
        }

        // Scaled time; particles and plays begun in this frame start ageing next frame.
        private void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                if (p.bornFrame == frame) continue;
                p.age += dt;
                if (p.age >= p.lifetime - 1e-4f) particles.RemoveAt(i);
                else particles[i] = p;
            }

            if (!playing || playFrame == frame) return;
            float emitTime = dt;
            if (!m_Loop) emitTime = Mathf.Max(0f, Mathf.Min(dt, m_Duration - playTime));
            playTime += dt;
            if (m_EmissionEnabled && emitTime > 0f)
            {
                emitCarry += Mathf.Max(0f, m_RateOverTime.Sample()) * emitTime;
                int n = (int)emitCarry;
                emitCarry -= n;
                Emit(n);
            }
            if (!m_Loop && playTime >= m_Duration && particles.Count == 0) playing = false;
        }
    }
}
