// Stands in for the DOTween tweening plug-in (namespace DG.Tweening): sequences of rotation
// tweens on a Transform, advanced each frame by an updater object that DOTween creates on first
// use, and DOComplete to jump a target's running tweens to their end.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode
    {
        /// <summary>The shortest way to the end rotation.</summary>
        Fast,
    }

    public abstract class Tween
    {
        internal bool done;

        /// <summary>Moves on by dt seconds; returns the time left over once ended (0 or more), -1 while running.</summary>
        internal abstract float Advance(float dt);

        internal abstract bool Targets(object target);
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Quaternion to;
        readonly float duration;
        Quaternion from;
        float elapsed;
        bool started;

        internal Tweener(Transform target, Vector3 endValue, float duration)
        {
            this.target = target;
            to = Quaternion.Euler(endValue);
            this.duration = duration;
        }

        internal override float Advance(float dt)
        {
            if (target == null)
            {
                done = true;
                return 0;
            }
            // The start rotation is taken when the tween begins to play.
            if (!started)
            {
                started = true;
                from = target.rotation;
            }
            elapsed += dt;
            float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            // Eases out: fast at first, slowing to the end.
            target.rotation = Quaternion.Slerp(from, to, 1 - (1 - t) * (1 - t));
            if (t < 1)
                return -1;
            done = true;
            return elapsed - duration;
        }

        internal override bool Targets(object target)
        {
            return ReferenceEquals(this.target, target);
        }
    }

    /// <summary>Plays its tweens one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        int current;

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        internal override float Advance(float dt)
        {
            for (; current < tweens.Count; ++current)
            {
                dt = tweens[current].Advance(dt);
                if (dt < 0)
                    return -1;
            }
            done = true;
            return dt;
        }

        internal override bool Targets(object target)
        {
            return tweens.Exists(t => t.Targets(target));
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static DOTweenUpdater updater;

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            if (updater == null)
                updater = new GameObject("[DOTween]").AddComponent<DOTweenUpdater>();
            running.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            running.Remove(tween);
        }

        internal static void Update(float dt)
        {
            foreach (var tween in running.ToArray())
                if (tween.done || tween.Advance(dt) >= 0)
                    running.Remove(tween);
        }

        /// <summary>Jumps every running tween of the target to its end; returns how many.</summary>
        internal static int Complete(object target)
        {
            int count = 0;
            foreach (var tween in running.ToArray())
            {
                if (tween.Targets(target))
                {
                    tween.Advance(float.PositiveInfinity);
                    running.Remove(tween);
                    ++count;
                }
            }
            return count;
        }

        internal static void Clear()
        {
            running.Clear();
            updater = null;
        }
    }

    /// <summary>The object DOTween puts in the scene to advance its tweens each frame.</summary>
    public class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            DOTween.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Turns the transform to the absolute angles endValue over duration seconds.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tweener = new Tweener(target, endValue, duration);
            DOTween.Add(tweener);
            return tweener;
        }

        public static int DOComplete(this Component target)
        {
            return DOTween.Complete(target);
        }
    }
}
