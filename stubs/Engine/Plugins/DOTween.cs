// Stand-in for DOTween (DG.Tweening): DOTween.To over a float with a duration and an Ease, driven by
// the frame loop (Engine.Host.Step); Tweener.IsActive and Kill.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate float DOGetter();
    public delegate void DOSetter(float value);

    public enum Ease { OutExpo }

    public class Tweener
    {
        internal DOGetter Getter;
        internal DOSetter Setter;
        internal float From, To, Duration, Elapsed;
        internal bool Started, Killed;
        internal Ease? FEase;

        public Tweener SetEase(Ease ease) { FEase = ease; return this; }

        public bool IsActive() { return !Killed; }

        public void Kill() { Killed = true; DOTween.FTweens.Remove(this); }

        internal float Eased(float t)
        {
            if (FEase == Ease.OutExpo) return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            return t;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> FTweens = new List<Tweener>();

        /// <summary>Moves the value from where the getter finds it, at the first frame, to endValue over duration seconds.</summary>
        public static Tweener To(DOGetter getter, DOSetter setter, float endValue, float duration)
        {
            Tweener t = new Tweener { Getter = getter, Setter = setter, To = endValue, Duration = duration };
            FTweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tweener t in FTweens.ToArray())
            {
                if (!t.Started) { t.Started = true; t.From = t.Getter(); }
                t.Elapsed += dt;
                float k = t.Duration <= 0 ? 1f : Math.Min(1f, t.Elapsed / t.Duration);
                t.Setter(t.From + (t.To - t.From) * t.Eased(k));
                if (k >= 1f) t.Kill();
            }
        }

        internal static void Reset() { FTweens.Clear(); }
    }
}
