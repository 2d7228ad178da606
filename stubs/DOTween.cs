// Stand-in for the DOTween tween library (DG.Tweening): the tweens the scripts start on transforms,
// sequences, eases, loops and kills, stepped by Host after the behaviours' Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's eases exist here. Unset falls to the default branch of Eased, the
    /// OutQuad curve that DOTween also uses by default.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutBounce
    }

    public abstract class Tween
    {
        public TweenCallback onKill;
        internal TweenCallback onComplete;
        internal Ease ease;
        internal int loops = 1;
        internal float duration;
        internal bool started;
        internal bool killed;
        internal bool inSequence;
        float elapsed;
        int loopsDone;

        internal abstract bool TargetAlive { get; }

        internal abstract void Begin();

        internal abstract void Apply(float progress);

        internal float Eased(float x)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return x;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1 / d)
                    {
                        return n * x * x;
                    }
                    if (x < 2 / d)
                    {
                        return n * (x -= 1.5f / d) * x + 0.75f;
                    }
                    if (x < 2.5f / d)
                    {
                        return n * (x -= 2.25f / d) * x + 0.9375f;
                    }
                    return n * (x -= 2.625f / d) * x + 0.984375f;
                default:
                    return 1 - (1 - x) * (1 - x);
            }
        }

        internal void Start()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
        }

        /// <summary>
        /// Moves the tween on by a frame; true once it has ended.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            Start();
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                Apply(Eased(elapsed / duration));
                return false;
            }
            if (loops < 0 || ++loopsDone < loops)
            {
                elapsed = duration > 0 ? elapsed % duration : 0;
                Apply(Eased(elapsed / duration));
                return false;
            }
            Apply(1);
            return true;
        }

        internal void Finish()
        {
            killed = true;
            Host.Try(() => onComplete?.Invoke());
            Host.Try(() => onKill?.Invoke());
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Start();
                Apply(1);
                Finish();
                return;
            }
            killed = true;
            onKill?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, Vector3> end;
        Vector3 from;
        Vector3 to;

        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            DOTween.running.Add(this);
        }

        internal override bool TargetAlive => target;

        internal override void Begin()
        {
            from = get();
            to = end(from);
        }

        internal override void Apply(float progress) => set(from + (to - from) * progress);
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override bool TargetAlive => tweens.All(t => t.TargetAlive);

        public Sequence Append(Tween tween)
        {
            tween.inSequence = true;
            tweens.Add(tween);
            duration += tween.duration;
            return this;
        }

        internal override void Begin()
        {
        }

        /// <summary>
        /// Puts the tweens not yet reached back to their start, latest first, then plays the others
        /// up to the sequence's time.
        /// </summary>
        internal override void Apply(float progress)
        {
            float time = progress * duration;
            float offset = duration;
            for (int i = tweens.Count - 1; i >= 0; i--)
            {
                offset -= tweens[i].duration;
                if (time < offset && tweens[i].started)
                {
                    tweens[i].Apply(0);
                }
            }
            foreach (Tween tween in tweens)
            {
                if (time >= offset)
                {
                    tween.Start();
                    tween.Apply(tween.duration > 0 ? tween.Eased(Math.Min(1, (time - offset) / tween.duration)) : 1);
                }
                offset += tween.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            running.Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Steps every running tween; one whose target is gone is dropped without a word.
        /// </summary>
        internal static void Tick(float deltaTime)
        {
            foreach (Tween tween in running.ToList())
            {
                // A tween appended to a sequence is dropped here without Finish, so its own
                // OnComplete and onKill never run. DOTween does call the callbacks of nested
                // tweens.
                if (tween.killed || tween.inSequence || !tween.TargetAlive)
                {
                    running.Remove(tween);
                }
                else if (tween.Advance(deltaTime))
                {
                    running.Remove(tween);
                    tween.Finish();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>
        /// Only restarting loops exist, with no LoopType argument for yoyo or incremental loops. A
        /// negative count loops without end, as in DOTween.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, _ => endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, _ => endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, v => new Vector3(v.x, endValue, v.z), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, v => new Vector3(v.x, endValue, v.z), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = new Quaternion(v.z), _ => endValue, duration);
        }
    }
}
