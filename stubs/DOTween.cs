// Stand-in for DOTween (DG.Tweening), which no registry serves: a small working replacement with
// the tweens, eases, delay, yoyo loops and OnComplete that the scripts use. Tweens run on the
// engine stand-in's frames in scaled time, from the value at their start to the target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
    public enum Ease { Linear, OutQuad, OutBack, InOutBack, InOutQuad }
    public enum LoopType { Restart, Yoyo }

    public class Tween {
        static readonly List<Tween> running = new List<Tween>();

        readonly GameObject target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float delay, elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        Action onComplete;

        // begin runs when the delay is over, reads the start value and returns what sets the
        // value for an eased progress from 0 to 1.
        internal Tween(Component target, float duration, Func<Action<float>> begin) {
            this.target = target.gameObject;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        public Tween SetEase(Ease value) {
            ease = value;
            return this;
        }

        public Tween SetDelay(float value) {
            delay = value;
            return this;
        }

        /// <summary>
        /// A count of -1, which DOTween plays forever, is taken literally here: the first step
        /// after the delay jumps to the end value and completes the tween.
        /// </summary>
        public Tween SetLoops(int count, LoopType type) {
            loops = count;
            loopType = type;
            return this;
        }

        public Tween OnComplete(Action action) {
            onComplete = action;
            return this;
        }

        internal static void Update(float deltaTime) {
            foreach (var tween in running.ToList()) {
                if (tween.target.Gone || tween.Step(deltaTime)) running.Remove(tween);
            }
        }

        bool Step(float deltaTime) {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            apply ??= begin();
            float time = Math.Min(elapsed - delay, duration * loops);
            int loop = Math.Min((int)(time / duration), loops - 1);
            float t = (time - loop * duration) / duration;
            apply(Eval(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
            if (time < duration * loops) return false;
            onComplete?.Invoke();
            return true;
        }

        float Eval(float t) {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default:
                    return t * (2 - t);
            }
        }

        internal static Tween To(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            new Tween(t, duration, () => {
                Vector3 from = get(), to = end(from);
                return p => set(from + (to - from) * p);
            });
    }

    public static class ShortcutExtensions {
        public static Tween DOMove(this Transform t, Vector3 to, float duration) =>
            Tween.To(t, duration, () => t.position, v => t.position = v, from => to);

        public static Tween DOMoveY(this Transform t, float to, float duration) =>
            Tween.To(t, duration, () => t.position, v => t.position = v, from => new Vector3(from.x, to, from.z));

        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration) =>
            Tween.To(t, duration, () => t.localPosition, v => t.localPosition = v, from => to);

        public static Tween DOLocalMoveX(this Transform t, float to, float duration) =>
            Tween.To(t, duration, () => t.localPosition, v => t.localPosition = v, from => new Vector3(to, from.y, from.z));

        public static Tween DOLocalMoveY(this Transform t, float to, float duration) =>
            Tween.To(t, duration, () => t.localPosition, v => t.localPosition = v, from => new Vector3(from.x, to, from.z));

        public static Tween DOScale(this Transform t, Vector3 to, float duration) =>
            Tween.To(t, duration, () => t.localScale, v => t.localScale = v, from => to);

        /// <summary>
        /// Euler angles are interpolated straight from start to target here, while DOTween's
        /// default rotate mode takes the shortest way: from 350 to 10 this turns back 340 degrees,
        /// not forward 20.
        /// </summary>
        public static Tween DORotate(this Transform t, Vector3 to, float duration) =>
            Tween.To(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, from => to);

        // Random offsets that die down, then the start position again.
        public static Tween DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness, bool snapping) {
            var random = new System.Random();
            Transform t = camera.transform;
            return new Tween(camera, duration, () => {
                Vector3 start = t.position;
                return p => {
                    double angle = random.NextDouble() * 2 * Math.PI;
                    t.position = start + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * (strength * (1 - p));
                };
            });
        }
    }
}
