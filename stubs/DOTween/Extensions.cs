// Stand-in for DOTween (DG.Tweening, the tween library): the shortcut extensions that make tweens of engine objects,
// and the extensions that set up and control tweens and sequences.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Make(Object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.Add(new Tweener(target, getter, setter, endValue, duration));
            t.snapping = snapping;
            return t;
        }

        /// <summary>Moves to the punch offset and back, swinging vibrato times with a shrinking reach; elasticity scales the swings back.</summary>
        private static Tweener Punch(Tweener t, int vibrato, float elasticity)
        {
            t.shape = n =>
            {
                float s = Mathf.Sin(n * vibrato * Mathf.PI) * (1f - n);
                return s < 0f ? s * elasticity : s;
            };
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new Vector3(target.position.x, 0, 0),
                v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new Vector3(target.position.y, 0, 0),
                v => target.position = new Vector3(target.position.x, v.x, target.position.z), new Vector3(endValue, 0, 0), duration, snapping);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Make(target, () => new Vector3(target.orthographicSize, 0, 0), v => target.orthographicSize = v.x, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Punch(Make(target, () => target.localPosition, v => target.localPosition = v, punch, duration, snapping), vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration), vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(Make(target, () => target.localScale, v => target.localScale = v, punch, duration), vibrato, elasticity);
        }

        /// <summary>
        /// The mode argument is ignored in this stub, unlike DOTween, where RotateMode decides how
        /// the rotation is made: Fast takes the shortest turn, FastBeyond360 can turn past 360
        /// degrees, and the two axis-add modes add the value to the current rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            t.angles = true;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => new Vector3(target.localScale.y, 0, 0),
                v => target.localScale = new Vector3(target.localScale.x, v.x, target.localScale.z), new Vector3(endValue, 0, 0), duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.Add(new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration));
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => new Vector3(target.color.a, 0, 0),
                v => { Color c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0, 0), duration));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }

        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsert, t); return s; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static T Play<T>(this T t) where T : Tween { if (!t.killed) t.playing = true; return t; }

        public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.duration; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed) return;
            if (complete && t.loops >= 0) t.Goto(t.FullDuration);
            t.Drop();
        }

        /// <summary>Back to the start values, paused. No tween has a delay here, so includeDelay changes nothing.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.killed) return;
            t.Goto(0f);
            t.playing = false;
        }
    }
}
