// Stand-in for DOTween: the scale tween, its ease setting, completion callback and kill that the
// project uses. Tweens run on the engine's game clock, driven by an updater behaviour kept across scenes.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        /// <summary>
        /// New tweens ease InOutQuad in this stub, while DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease = Ease.InOutQuad;
    }

    public abstract class Tweener : Tween { }

    sealed class ScaleTweener : Tweener
    {
        public Transform target;
        public Vector3 from;
        public Vector3 to;
        public float duration;
        public float elapsed;

        /// <summary>Moves the scale on; true when the tween has ended.</summary>
        public bool Step(float dt)
        {
            if (target == null)
            {
                return true;
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
            if (ease == Ease.InOutQuad)
            {
                t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            }
            target.localScale = Vector3.Lerp(from, to, t);
            return elapsed >= duration;
        }
    }

    sealed class TweenUpdater : MonoBehaviour
    {
        static TweenUpdater instance;
        readonly List<ScaleTweener> tweens = new List<ScaleTweener>();

        public static void Add(ScaleTweener tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenUpdater>();
            }
            instance.tweens.Add(tween);
        }

        public static int Kill(Transform target)
        {
            return instance == null ? 0 : instance.tweens.RemoveAll(t => t.target == target);
        }

        void Update()
        {
            foreach (ScaleTweener tween in tweens.ToArray())
            {
                if (tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.target != null && tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var tween = new ScaleTweener { target = target, from = target.localScale, to = new Vector3(endValue, endValue, endValue), duration = duration };
            TweenUpdater.Add(tween);
            return tween;
        }

        /// <summary>Drops the target's running tweens; their completion is not called.</summary>
        public static int DOKill(this Component target)
        {
            // This stub kills the tweens of the component's Transform whatever component is
            // passed, while DOTween kills only tweens whose target is that same object.
            return TweenUpdater.Kill(target.transform);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
