// Stand-in for the DOTween plug-in (DG.Tweening): DOScale tweens a transform's localScale on the
// engine clock with its ease, then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { InSine, OutSine, InOutSine }

    public delegate void TweenCallback();

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        static bool hooked;

        readonly Transform target;
        readonly Vector3 from, to;
        readonly float duration;
        float elapsed;
        /// <summary>
        /// The default ease here is OutSine, whereas DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease = Ease.OutSine;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target;
            from = target.localScale;
            this.to = to;
            this.duration = duration;
            if (!hooked) { hooked = true; PlayerLoop.AddFrameHook(Tick); }
            // A new tween on a transform removes any earlier tween on that same transform here,
            // whereas DOTween lets both run until one is killed.
            running.RemoveAll(t => t.target == target);
            running.Add(this);
        }

        public Tweener SetEase(Ease value) { ease = value; return this; }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        static void Tick()
        {
            foreach (Tweener t in running.ToArray())
            {
                if (t.target == null) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.target.localScale = Vector3.Lerp(t.from, t.to, Eased(t.ease, k));
                if (k < 1) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        static float Eased(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(k * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(k * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * k) - 1) / 2;
                default: return k;
            }
        }

        /// <summary>Forgets the running tweens, for a new run in the same process.</summary>
        public static void Reset() { running.Clear(); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, endValue, duration);
        }
    }
}
