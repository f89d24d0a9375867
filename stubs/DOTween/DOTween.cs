// Stand-in for the DOTween tweening library (DG.Tweening): small working replacement driven by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases are defined here, and OutQuad is numbered 1, while DOTween's own Ease enum
    /// holds many more values and starts at Unset, so integer casts of eases do not match the
    /// library.
    /// </summary>
    public enum Ease
    {
        OutQuad = 1,
        InQuart,
        InExpo,
        OutExpo,
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_Running = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            s_Running.Add(s);
            return s;
        }

        /// <summary>Kills every tween and sequence without completing them.</summary>
        public static void Clear()
        {
            // This stub only stops and drops the running tweens, while DOTween's Clear also
            // empties its cached tween pools and resets its capacities.
            foreach (Tween t in s_Running.ToArray())
            {
                t.active = false;
            }
            s_Running.Clear();
        }

        /// <summary>Called by the engine once a frame: advances every running tween and sequence.</summary>
        internal static void Step(float scaledDeltaTime)
        {
            // Tweens here only ever run on scaled time, so a time scale of zero freezes all of
            // them; DOTween can run a tween on unscaled time through SetUpdate.
            if (scaledDeltaTime <= 0f)
            {
                return;
            }
            foreach (Tween t in s_Running.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetDestroyed())
                {
                    t.active = false;
                    continue;
                }
                t.Advance(scaledDeltaTime);
            }
            s_Running.RemoveAll(t => !t.active);
        }

        internal static void Add(Tween t) => s_Running.Add(t);
        internal static void Remove(Tween t) => s_Running.Remove(t);

        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f || time >= duration)
            {
                return 1f;
            }
            float t = time / duration;
            switch (ease)
            {
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return (float)(-Math.Pow(2, -10 * t) + 1);
                default: // OutQuad, and 0 (unset): DOTween's default ease is OutQuad.
                    return -t * (t - 2f);
            }
        }
    }

    public abstract class Tween
    {
        /// <summary>The object the tween changes (null for sequences).</summary>
        public object target;

        internal bool active = true;
        internal bool started;
        internal float elapsed;

        internal abstract float Duration { get; }

        /// <summary>Captures the start values (called when the tween starts playing).</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at position (0..Duration).</summary>
        internal abstract void Goto(float position);

        internal bool TargetDestroyed() => target is UnityEngine.Object o && o == null;

        /// <summary>Advances a tween that runs on its own; completes and kills it at its end.</summary>
        internal void Advance(float dt)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = Math.Min(elapsed + dt, Duration);
            Goto(elapsed);
            if (active && elapsed >= Duration)
            {
                active = false;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly float m_Duration;
        private readonly Func<Action<float>> m_Startup;
        private Action<float> m_Apply;
        internal Ease ease = Ease.OutQuad;

        /// <param name="startup">Reads the start value and returns the setter for an eased fraction.</param>
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            m_Duration = duration;
            m_Startup = startup;
            DOTween.Add(this);
        }

        internal override float Duration => m_Duration;

        internal override void Startup() => m_Apply = m_Startup();

        internal override void Goto(float position) => m_Apply(DOTween.Evaluate(ease, position, m_Duration));
    }

    /// <summary>Plays its appended tweens, intervals and callbacks one after the other.</summary>
    public class Sequence : Tween
    {
        private class Item
        {
            public float start;
            public float duration;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_Duration;

        internal Sequence() { }

        internal override float Duration => m_Duration;

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            m_Items.Add(new Item { start = m_Duration, duration = t.Duration, tween = t });
            m_Duration += t.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Items.Add(new Item { start = m_Duration, duration = interval });
            m_Duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Add(new Item { start = m_Duration, callback = callback });
            return this;
        }

        internal override void Startup() { }

        internal override void Goto(float position)
        {
            foreach (Item item in m_Items)
            {
                if (!active)
                {
                    return;
                }
                if (item.done)
                {
                    continue;
                }
                if (item.start > position)
                {
                    return;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    continue;
                }
                // At the end of the sequence every item is at its own end (no float rounding left).
                float local = position >= m_Duration ? item.duration : Math.Min(position - item.start, item.duration);
                if (item.tween != null)
                {
                    Tween t = item.tween;
                    if (!t.active || t.TargetDestroyed())
                    {
                        // A killed or dead nested tween is dropped and the rest plays on.
                        item.done = true;
                        continue;
                    }
                    if (!t.started)
                    {
                        t.started = true;
                        t.Startup();
                    }
                    t.elapsed = local;
                    t.Goto(local);
                }
                if (local >= item.duration)
                {
                    item.done = true;
                }
                else
                {
                    return;
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub only accepts single tweens, while DOTween's SetEase also accepts a Sequence.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // A tween of one float: read when the tween starts, then set from start toward endValue.
        private static Tweener Float(object target, float endValue, float duration, Func<float> get, Action<float> set)
        {
            return new Tweener(target, duration, () =>
            {
                float start = get();
                return p => set(start + (endValue - start) * p);
            });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, endValue, duration, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p => target.localScale = start + (endValue - start) * p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, endValue, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Float(target, endValue, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Float(target, endValue, duration, () => target.volume, v => target.volume = v);
        }

        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            return Float(target, endValue, duration, () => { target.GetFloat(floatName, out float start); return start; }, v => target.SetFloat(floatName, v));
        }
    }
}
