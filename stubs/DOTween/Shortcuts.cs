// Plain stand-in for DOTween's shortcut and settings extensions (DG.Tweening.ShortcutExtensions,
// DOTweenModuleUI, TweenSettingsExtensions): each shortcut starts a linear tween of the named value
// (see Tween.cs). Snapping is not done.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, whose tweens use its default ease (OutQuad unless set otherwise), this
        /// shortcut and each other one here change the value at a constant rate.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.play(new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, lerp));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.play(new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, lerp));
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.play(new TweenerCore<float, float, FloatOptions>(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, lerp));
        }

        /// Moves in a straight line to endValue while rising jumpPower and falling back numJumps times.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Func<Vector3, Vector3, float, Vector3> jump = (start, end, t) => {
                float part = t * numJumps % 1f;
                return lerp(start, end, t) + new Vector3(0f, jumpPower * 4f * part * (1f - part), 0f);
            };
            Sequence sequence = DOTween.Sequence();
            sequence.add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, jump), 0f);
            return sequence;
        }

        internal static float lerp(float start, float end, float t)
        {
            return start + (end - start) * t;
        }

        internal static Vector3 lerp(Vector3 start, Vector3 end, float t)
        {
            return start + (end - start) * t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.play(new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v, endValue, duration, ShortcutExtensions.lerp));
        }

        /// Only the alpha moves; the colour keeps whatever red, green and blue it has at each step.
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return DOTween.play(new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => {
                Color now = target.color;
                now.a = c.a;
                target.color = now;
            }, end, duration, (start, final, t) => new Color(start.r, start.g, start.b, ShortcutExtensions.lerp(start.a, final.a, t))));
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return DOTween.play(new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, ShortcutExtensions.lerp));
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.play(new TweenerCore<float, float, FloatOptions>(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration, ShortcutExtensions.lerp));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.on_complete = action;
            return t;
        }

        /// Only a tween that is not in a Sequence waits for its delay.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.add(t, s.duration);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.add(t, s.last_start);
            return s;
        }
    }
}
