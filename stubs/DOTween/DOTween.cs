// Stands in for DOTween (DG.Tweening): linear tweens of a Vector3, sequences of them and their loops,
// advanced each frame by a MonoBehaviour that it puts into the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public enum LoopType
    {
        /// <summary>
        /// Only Yoyo is defined; DOTween also offers Restart and Incremental loops.
        /// </summary>
        Yoyo
    }

    public class Tween
    {
        Func<Vector3> getter;
        Action<Vector3> setter;
        Vector3 from, to;
        bool relative;
        internal bool started;
        internal float duration, elapsed;
        int loops = 1;
        bool yoyo;

        internal Tween(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            to = endValue;
            this.duration = duration;
            DOTween.Play(this);
        }

        // The end value is added to the value at the start.
        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        // -1 loops for ever; Yoyo plays forward, then back.
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        // Plays on by deltaTime; false once all its loops are done.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            int loop = (int)(elapsed / duration);
            bool done = loops >= 0 && loop >= loops;
            if (done)
            {
                loop = loops - 1;
            }
            float time = done ? duration : elapsed - loop * duration;
            Goto(yoyo && loop % 2 == 1 ? duration - time : time);
            return !done;
        }

        internal virtual void Goto(float time)
        {
            if (!started)
            {
                started = true;
                from = getter();
                to = relative ? from + to : to;
            }
            // Moves linearly in time, where DOTween eases with OutQuad by default.
            setter(from + (to - from) * (duration > 0 ? time / duration : 1));
        }
    }

    public class Sequence : Tween
    {
        List<float> starts = new List<float>();
        List<Tween> tweens = new List<Tween>();

        internal Sequence() : base(null, null, Vector3.zero, 0)
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(starts[starts.Count - 1], t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            starts.Add(atPosition);
            tweens.Add(t);
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public float Duration()
        {
            return duration;
        }

        // Each tween starts when the sequence reaches it, and stands where the sequence's time puts it.
        internal override void Goto(float time)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                if (time >= starts[i] || tweens[i].started)
                {
                    tweens[i].Goto(Math.Clamp(time - starts[i], 0, tweens[i].duration));
                }
            }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();
        static DOTweenPlayer player;

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            // All three arguments are ignored here, while DOTween uses them for recycling, safe
            // mode and the log level.
            if (player == null)
            {
                tweens.Clear();
                player = new GameObject("[DOTween]").AddComponent<DOTweenPlayer>();
            }
        }

        internal static void Play(Tween t)
        {
            Init(false, true, LogBehaviour.ErrorsOnly);
            tweens.Add(t);
        }

        public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tween(getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public class DOTweenPlayer : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (!t.Advance(Time.deltaTime))
                {
                    DOTween.tweens.Remove(t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // Tweens the local rotation by its Euler angles, where DOTween's DORotate tweens the
            // world rotation.
            return DOTween.To(() => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration);
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue, 0), duration);
        }
    }
}
