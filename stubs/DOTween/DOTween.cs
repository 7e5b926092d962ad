// Stand-in for DOTween (DG.Tweening): tweens run with the engine's frames in scaled time, from the
// frame after they are made: value, ease, delay, loops, speed, sequences, callbacks and kill. A
// tween takes its start value when it starts, as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This Ease has only part of DOTween's list: the exponential, elastic, bounce and flash eases
    /// are missing.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum ShakeRandomnessMode { Full, Harmonic }

    public abstract class Tween
    {
        internal float _duration, _delay, _elapsed = -1f;
        internal int _loops = 1, _doneLoops;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _speedBased, _started, _playing = true, _killed, _completed;
        internal TweenCallback _onComplete, _onStepComplete, _onUpdate;
        internal object _target;
        internal Sequence _parent;

        internal float FullDuration { get { return _loops < 0 ? float.PositiveInfinity : _delay + _duration * _loops; } }

        protected virtual void Startup() { }

        protected abstract void Apply(float easedPosition, float rawPosition);

        /// <summary>Moves the tween to the given time since it began, firing the callbacks it passes.</summary>
        internal void Goto(float time)
        {
            if (_killed || _completed) return;
            _elapsed = time;
            float t = time - _delay;
            if (t < 0f) return;
            if (!_started)
            {
                _started = true;
                Startup();
            }
            bool end = _duration <= 0f || (_loops >= 0 && t >= _duration * _loops);
            int loop = end ? Math.Max(_loops - 1, 0) : (int)(t / _duration);
            float f = end ? 1f : (t - loop * _duration) / _duration;
            // Incremental loops play like Restart here, while DOTween carries each Incremental
            // loop on from where the previous one ended.
            bool back = _loopType == LoopType.Yoyo && loop % 2 == 1;
            float p = back ? 1f - f : f;
            Apply(Easing.Evaluate(_ease, p), p);
            _onUpdate?.Invoke();
            for (int target = end ? Math.Max(_loops, 1) : loop; _doneLoops < target; _doneLoops++) _onStepComplete?.Invoke();
            if (!end) return;
            _completed = true;
            _onComplete?.Invoke();
            if (_parent == null) DOTween.Remove(this);
        }
    }

    /// <summary>A tween of one value: its start is read when it starts, then it runs to its end value.</summary>
    public class Tweener : Tween
    {
        private readonly Func<Tweener, Action<float>> _setup;
        private Action<float> _apply;
        internal float _distance;

        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            _target = target;
            _duration = duration;
            _setup = setup;
        }

        protected override void Startup()
        {
            _apply = _setup(this);
            if (_speedBased) _duration = _duration > 0f ? _distance / _duration : 0f;
        }

        protected override void Apply(float easedPosition, float rawPosition)
        {
            if (!(_target is UnityEngine.Object o) || o) _apply(easedPosition);
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline; the sequence plays them in time.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _tweens = new List<KeyValuePair<float, Tween>>();
        private readonly List<KeyValuePair<float, TweenCallback>> _callbacks = new List<KeyValuePair<float, TweenCallback>>();
        private float _lastAt, _position = -1f;

        internal Sequence() { _ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(_duration, t); }

        public Sequence Join(Tween t) { return Insert(_lastAt, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t._parent = this;
            _tweens.Add(new KeyValuePair<float, Tween>(atPosition, t));
            _lastAt = atPosition;
            _duration = Mathf.Max(_duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(_duration, callback); }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
            _duration = Mathf.Max(_duration, atPosition);
            return this;
        }

        protected override void Apply(float easedPosition, float rawPosition)
        {
            float pos = easedPosition * _duration;
            foreach (KeyValuePair<float, Tween> p in _tweens.ToArray())
            {
                // A completed child ignores Goto, so a looping sequence plays its tweens only in
                // its first loop here, unlike DOTween, which replays them on every loop.
                if (pos >= p.Key) p.Value.Goto(Mathf.Min(pos - p.Key, p.Value.FullDuration));
            }
            foreach (KeyValuePair<float, TweenCallback> c in _callbacks.ToArray())
            {
                if (c.Key > _position && c.Key <= pos) c.Value?.Invoke();
            }
            _position = pos;
        }

        internal void KillChildren()
        {
            foreach (KeyValuePair<float, Tween> p in _tweens) p.Value._killed = true;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenRunner _runner;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Kills the tweens of the given target; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Only the tween's target is matched here; DOTween also matches tweens by the id given
            // with SetId, which this stub has no way to set.
            List<Tween> found = _tweens.FindAll(t => Equals(t._target, targetOrId));
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }

        internal static void Add(Tween t)
        {
            if (!_runner)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenRunner>();
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t) { _tweens.Remove(t); }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (t._playing && !t._killed) t.Goto(Mathf.Max(t._elapsed, 0f) + deltaTime);
            }
        }

        internal static Tweener To(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            var t = new Tweener(target, duration, setup);
            Add(t);
            return t;
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update() { DOTween.Step(Time.deltaTime); }
    }

    internal static class Easing
    {
        private const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - Mathf.Cos(x * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(x * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - (-2f * x + 2f) * (-2f * x + 2f) / 2f;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - Mathf.Pow(1f - x, 3f);
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - Mathf.Pow(-2f * x + 2f, 3f) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - x * x);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (x - 1f) * (x - 1f));
                case Ease.InOutCirc: return x < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * x * x)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * x + 2f, 2f)) + 1f) / 2f;
                case Ease.InBack: return C3 * x * x * x - C1 * x * x;
                case Ease.OutBack: return 1f + C3 * Mathf.Pow(x - 1f, 3f) + C1 * Mathf.Pow(x - 1f, 2f);
                case Ease.InOutBack:
                    return x < 0.5f
                        ? Mathf.Pow(2f * x, 2f) * ((C2 + 1f) * 2f * x - C2) / 2f
                        : (Mathf.Pow(2f * x - 2f, 2f) * ((C2 + 1f) * (x * 2f - 2f) + C2) + 2f) / 2f;
                default: return 1f - (1f - x) * (1f - x);
            }
        }
    }

    /// <summary>The settings and controls that DOTween offers on every tween.</summary>
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t._ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t._loops = loops == 0 ? 1 : loops; t._loopType = loopType; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t._speedBased = isSpeedBased; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t._target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t._onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t._onStepComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t._onUpdate = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t._playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t._playing = false; return t; }
        public static bool IsActive(this Tween t) { return !t._killed && !t._completed; }

        /// <summary>Runs the tween to its end, with its callbacks (loops forever: to the end of this loop).</summary>
        public static void Complete(this Tween t)
        {
            // For an infinitely looping tween this runs to the end of the current loop, while
            // DOTween's Complete leaves such a tween as it is.
            t.Goto(float.IsInfinity(t.FullDuration) ? t._delay + t._duration * (t._doneLoops + 1) : t.FullDuration);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t._killed) return;
            if (complete) t.Complete();
            t._killed = true;
            (t as Sequence)?.KillChildren();
            DOTween.Remove(t);
        }
    }

    /// <summary>The shortcut tweens that the game calls on engine and UI components.</summary>
    public static class ShortcutExtensions
    {
        private static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return DOTween.To(target, duration, tw =>
            {
                Vector3 start = get();
                tw._distance = Vector3.Distance(start, end);
                return e => set(Vector3.LerpUnclamped(start, end, e));
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return Vector(t, duration, () => t.position, v => t.position = v, endValue); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) { return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, duration, tw =>
            {
                Quaternion start = t.localRotation, end = Quaternion.Euler(endValue);
                return e => t.localRotation = Quaternion.SlerpUnclamped(start, end, e);
            });
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            // randomness, snapping and randomnessMode are ignored here, and the shake swings along
            // one random axis as a sine, whereas DOTween's shake makes use of them.
            return Shake(t, duration, strength, vibrato, fadeOut, () => t.localPosition, v => t.localPosition = v);
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // randomness is ignored here, unlike in DOTween.
            return Shake(t, duration, strength, vibrato, fadeOut, () => t.localEulerAngles, v => t.localEulerAngles = v);
        }

        // Swings back and forth along a random axis around the start, ending where it began.
        private static Tweener Shake(Transform t, float duration, float strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            return DOTween.To(t, duration, tw =>
            {
                Vector3 start = get(), axis = UnityEngine.Random.onUnitSphere * strength;
                return e => set(e >= 1f ? start : start + axis * (Mathf.Sin(e * vibrato * Mathf.PI * 2f) * (fadeOut ? 1f - e : 1f)));
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return DOTween.To(g, duration, tw =>
            {
                float start = g.alpha;
                tw._distance = Mathf.Abs(endValue - start);
                return e => g.alpha = Mathf.LerpUnclamped(start, endValue, e);
            });
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return DOTween.To(g, duration, tw =>
            {
                Color start = g.color;
                return e => g.color = start + (endValue - start) * e;
            });
        }
    }
}
