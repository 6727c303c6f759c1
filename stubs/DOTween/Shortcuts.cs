// Stand-in for the DOTween plug-in: the shortcut extensions (DOMove, DOScale, DOFade...) that the game's scripts call.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    static class Lerp
    {
        internal static float F(float a, float b, float k) => a + (b - a) * k;
        internal static Vector2 V2(Vector2 a, Vector2 b, float k) => new Vector2(F(a.x, b.x, k), F(a.y, b.y, k));
        internal static Vector3 V3(Vector3 a, Vector3 b, float k) => new Vector3(F(a.x, b.x, k), F(a.y, b.y, k), F(a.z, b.z, k));
        internal static Color C(Color a, Color b, float k) => new Color(F(a.r, b.r, k), F(a.g, b.g, k), F(a.b, b.b, k), F(a.a, b.a, k));

        internal static Tweener Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float d) => TweenManager.Value(target, get, set, end, d, F);
        internal static Tweener Vec2(object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float d) => TweenManager.Value(target, get, set, end, d, V2);
        internal static Tweener Vec3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float d) => TweenManager.Value(target, get, set, end, d, V3);
        internal static Tweener Col(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float d) => TweenManager.Value(target, get, set, end, d, C);

        /// <summary>A tween that moves a value away from its start and back (k is the eased progress, offset(k) is 0 at k=1).</summary>
        internal static Tweener Around(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, float d, Func<float, Vector3> offset)
        {
            var tw = new Tweener(target, d);
            Vector3 start = default;
            tw.startup = () => start = get();
            tw.apply = k => set(k >= 1f ? start : start + offset(k));
            TweenManager.Add(tw);
            return tw;
        }

        internal static Func<float, Vector3> Punch(Vector3 punch, int vibrato)
        {
            int v = Math.Max(1, vibrato);
            return k => punch * ((1f - k) * (float)Math.Sin(k * Math.PI * v));
        }

        /// <summary>
        /// Shake offsets come from this fixed-seed generator, which is reseeded on
        /// EngineHost.OnReset, so every run shakes the same way; the plug-in's shake is random.
        /// </summary>
        static System.Random rng = new System.Random(7);
        static Lerp() { EngineHost.OnReset += () => rng = new System.Random(7); }

        internal static Func<float, Vector3> Shake(Vector3 strength, bool fadeOut)
        {
            return k =>
            {
                float amp = fadeOut ? 1f - k : 1f;
                return new Vector3(strength.x * amp * (float)(rng.NextDouble() * 2 - 1),
                                   strength.y * amp * (float)(rng.NextDouble() * 2 - 1),
                                   strength.z * amp * (float)(rng.NextDouble() * 2 - 1));
            };
        }

        internal static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        internal static Tweener Rotate(Transform tr, bool local, Vector3 end, float d)
        {
            var tw = new Tweener(tr, d);
            Vector3 start = default, change = default;
            tw.startup = () =>
            {
                start = local ? tr.localEulerAngles : tr.eulerAngles;
                change = new Vector3(DeltaAngle(start.x, end.x), DeltaAngle(start.y, end.y), DeltaAngle(start.z, end.z));
            };
            tw.apply = k =>
            {
                var q = Quaternion.Euler(start + change * k);
                if (local) tr.localRotation = q; else tr.rotation = q;
            };
            TweenManager.Add(tw);
            return tw;
        }
    }

    /// <summary>Shortcuts on Transform and on any Component (the target of DOKill/DORestart).</summary>
    public static class ShortcutExtensions
    {
        // snapping is accepted and not applied (src passes false everywhere).
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Lerp.Vec3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Lerp.Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Lerp.Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Lerp.Vec3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Lerp.Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Lerp.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        /// <summary>
        /// The mode argument is ignored: the rotation always blends Euler angles axis by axis the
        /// shorter way round, through DeltaAngle, whatever mode is passed.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Lerp.Rotate(t, false, endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Lerp.Rotate(t, true, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Lerp.Vec3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => DOScale(t, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Lerp.Float(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Lerp.Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        /// <summary>Jumps (numJumps arcs of height jumpPower) to endValue in world space.</summary>
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            var tw = new Tweener(t, duration) { ease = Ease.Linear };
            Vector3 start = default;
            tw.startup = () => start = t.position;
            tw.apply = k =>
            {
                float f = k * numJumps;
                f -= (float)Math.Floor(f);
                var p = Lerp.V3(start, endValue, k);
                p.y += jumpPower * 4f * f * (1f - f);
                t.position = p;
            };
            TweenManager.Add(tw);
            var s = DOTween.Sequence();
            s.target = t;
            return s.Append(tw);
        }

        /// <summary>
        /// Elasticity and snapping are ignored here: the offset is a sine of vibrato half-waves
        /// that fades linearly to zero, whereas the plug-in also shapes the punch by elasticity.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => Lerp.Around(t, () => t.localPosition, v => t.localPosition = v, duration, Lerp.Punch(punch, vibrato));
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Lerp.Around(t, () => t.localScale, v => t.localScale = v, duration, Lerp.Punch(punch, vibrato));

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => DOShakePosition(t, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// Vibrato, randomness and snapping are ignored in this stub: a new offset is drawn every
        /// frame, while the plug-in shakes in vibrato steps whose directions depend on randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Lerp.Around(t, () => t.localPosition, v => t.localPosition = v, duration, Lerp.Shake(strength, fadeOut));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DORestart(this Component target) => DOTween.Restart(target);
        public static bool DOIsTweening(this Component target) => DOTween.IsTweening(target);
    }

    /// <summary>Shortcuts on the UI types.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Lerp.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Lerp.Col(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => Lerp.Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue > 1f ? 1f : (endValue < 0f ? 0f : endValue), duration);
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => Lerp.Float(target, () => target.value, v => target.value = v, endValue, duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Lerp.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Lerp.Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Lerp.Float(target, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Lerp.Float(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Lerp.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Lerp.Float(target, () => target.volume, v => target.volume = v, endValue > 1f ? 1f : (endValue < 0f ? 0f : endValue), duration);
    }

    /// <summary>The Inspector-configured tween component. No tween is configured in the scene tables, so it holds none.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// The body is empty, so nothing restarts in this stub; the plug-in's component restarts
        /// the tweens it built.
        /// </summary>
        public void DORestart() { }
    }
}
