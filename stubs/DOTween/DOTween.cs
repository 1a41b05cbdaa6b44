// Stand-in for DOTween (DG.Tweening, the tween library): tweens and sequences that advance with the engine's frame
// loop (Engine.FrameUpdated), with loops (restart, yoyo), relative values, OutQuad easing for tweeners and linear
// time for sequences, OnComplete, and safe mode (a tween whose target is destroyed is killed).
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { ErrorsOnly }

    public enum RotateMode { Fast }

    public interface IDOTweenInit { }

    public static class DOTween
    {
        private class Settings : IDOTweenInit { }

        internal static readonly List<Tween> active = new List<Tween>();
        internal static bool useSafeMode = true;
        private static bool _hooked;

        /// <summary>Recycling and logging are not kept (nothing is pooled or logged); safe mode is.</summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            return new Settings();
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new Tweener(null, getter, setter, endValue, duration));
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.FrameUpdated += Update;
                Engine.Resetting += () => { active.Clear(); DOTween.useSafeMode = true; };
            }
            active.Add(t);
            return t;
        }

        private static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                if (useSafeMode && t.TargetGone) { t.Drop(); continue; }
                if (!t.playing) continue;
                t.Goto(t.position + Time.deltaTime);
                if (t.complete) t.Drop();
            }
        }
    }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isRelative, playing = true, started, complete, killed;
        internal float position;            // time played, loops included
        internal float at;                  // start time inside the owning sequence
        internal Sequence sequence;
        internal TweenCallback onComplete;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal abstract bool TargetGone { get; }
        internal abstract void Startup();
        /// <summary>Shows the tween at a time inside a loop, normalized 0..1.</summary>
        internal abstract void Apply(int loop, float t);

        /// <summary>Moves the tween to a time (loops included), applies it and fires OnComplete on reaching the end.</summary>
        internal void Goto(float to)
        {
            to = Mathf.Clamp(to, 0f, FullDuration);
            position = to;
            if (!started)
            {
                if (to <= 0f && duration > 0f) return;
                started = true;
                Startup();
            }
            bool end = to >= FullDuration;
            int loop = end ? loops - 1 : duration > 0f ? (int)(to / duration) : 0;
            float t = end || duration <= 0f ? 1f : (to - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(loop, t);
            if (end && !complete)
            {
                complete = true;
                if (onComplete != null) onComplete();
            }
            else if (!end) complete = false;
        }

        internal virtual void Drop()
        {
            killed = true;
            playing = false;
            DOTween.active.Remove(this);
        }
    }

    /// <summary>Tweens a value (a Vector3; single values ride in x) from what the getter gives at start to the end value.</summary>
    public class Tweener : Tween
    {
        private readonly Object _target;
        private readonly DOGetter<Vector3> _getter;
        private readonly DOSetter<Vector3> _setter;
        private readonly Vector3 _endValue;
        private Vector3 _start, _change;
        internal bool snapping, angles;
        internal System.Func<float, float> shape;   // punch: offset factor over time, instead of start..end

        internal Tweener(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            this.duration = duration;
        }

        internal override bool TargetGone { get { return !ReferenceEquals(_target, null) && _target == null; } }

        internal override void Startup()
        {
            _start = _getter();
            _change = isRelative || shape != null ? _endValue : _endValue - _start;
            // RotateMode.Fast: each angle takes the shorter way round.
            if (angles && !isRelative && shape == null)
                _change = new Vector3(Shortest(_change.x), Shortest(_change.y), Shortest(_change.z));
        }

        private static float Shortest(float a) { return Mathf.Repeat(a + 180f, 360f) - 180f; }

        internal override void Apply(int loop, float t)
        {
            Vector3 v = _start + _change * (shape != null ? shape(t) : 1f - (1f - t) * (1f - t));
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            _setter(v);
        }
    }

    /// <summary>A timeline of tweens; its time runs linearly and each nested tween is shown at its own time.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> tweens = new List<Tween>();
        internal float lastInsert;
        private float _local;

        internal Sequence() { }

        internal void Add(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            t.sequence = this;
            t.at = lastInsert = atPosition;
            tweens.Add(t);
            duration = Mathf.Max(duration, atPosition + t.FullDuration);
        }

        internal override bool TargetGone { get { return tweens.Exists(t => t.TargetGone); } }

        internal override void Startup() { }

        internal override void Apply(int loop, float t)
        {
            float local = t * duration;
            bool back = local < _local;
            _local = local;
            // Going back in time, later tweens are undone first so earlier ones on the same value win.
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween n = tweens[back ? tweens.Count - 1 - i : i];
                if (!n.killed) n.Goto(local - n.at);
            }
        }

        internal override void Drop()
        {
            base.Drop();
            foreach (Tween t in tweens) t.killed = true;
        }
    }
}
