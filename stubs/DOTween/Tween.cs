// Stand-in for the DOTween tween library: tweens, sequences, their settings/control extensions and the tween manager.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public enum Ease {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    /// <summary>Base of tweeners and sequences: timing, loops, callbacks and play state.</summary>
    public abstract class Tween {
        public object id;
        internal object target;
        internal Sequence parent;
        internal float delay, duration, position, delayElapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool relative, autoKill = true, active = true, playing = true, started, complete, playPending = true;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;

        internal Tween() { TweenManager.Add(this); }

        /// <summary>Time position, loops included and delay excluded.</summary>
        public float fullPosition {
            get { return position; }
            set { if (active) Goto(value, false); }
        }

        internal float Full { get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        /// <summary>Shows the state at time local (0..duration) of the given loop.</summary>
        internal abstract void Render(float local, int loop, bool callbacks);

        /// <summary>Shows the start state.</summary>
        internal abstract void RenderStart();

        /// <summary>Captures start values on the first start.</summary>
        internal virtual void Capture() { }

        internal void Startup(bool callbacks) {
            started = true;
            Capture();
            if (callbacks && onStart != null) onStart();
        }

        internal void Tick(float dt) {
            if (TargetGone) { Die(false); return; }
            if (!playing) return;
            if (delayElapsed < delay) {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started) {
                Startup(true);
                if (!active || !playing) return;
            }
            if (playPending) {
                playPending = false;
                if (onPlay != null) {
                    onPlay();
                    if (!active || !playing) return;
                }
            }
            Goto(position + dt, true);
        }

        internal void Goto(float to, bool callbacks) {
            if (!started) Startup(callbacks);
            if (!active) return;
            float full = Full;
            bool done = to >= full;
            if (done) to = full;
            else if (to < 0) to = 0;
            int prevLoops = completedLoops;
            bool wasComplete = complete;
            int loop;
            float local;
            if (duration <= 0) {
                completedLoops = loops < 0 ? 1 : loops;
                loop = completedLoops - 1;
                local = 0;
            } else {
                completedLoops = done ? loops : (int)(to / duration);
                loop = done ? loops - 1 : completedLoops;
                local = done ? duration : to - completedLoops * duration;
            }
            position = to;
            complete = done;
            if (done && parent == null) playing = false;
            Render(local, loop, callbacks);
            if (!callbacks || !active) return;
            if (onUpdate != null) onUpdate();
            for (int i = prevLoops; i < completedLoops && onStepComplete != null && active && position == to; i++) onStepComplete();
            if (done && !wasComplete && active && complete) {
                if (onComplete != null) onComplete();
                if (active && complete && autoKill && parent == null) Die(true);
            }
        }

        internal void ResetToStart() {
            if (started) RenderStart();
            position = 0;
            completedLoops = 0;
            complete = false;
        }

        internal virtual void Die(bool callbacks) {
            if (!active) return;
            active = false;
            playing = false;
            TweenManager.Remove(this);
            if (callbacks && onKill != null) onKill();
        }

        internal void DoPlay() {
            if (!active || parent != null || playing || complete) return;
            playing = true;
            playPending = true;
        }

        internal void DoPause() {
            if (active && parent == null) playing = false;
        }

        internal void DoReset(bool includeDelay, bool play) {
            if (!active || parent != null) return;
            ResetToStart();
            delayElapsed = includeDelay ? 0 : delay;
            playing = play;
            playPending = true;
        }

        internal void DoComplete() {
            if (active && parent == null && loops >= 0 && !complete) Goto(Full, true);
        }
    }

    /// <summary>Tweens a vector of floats read and written by a getter/setter pair.</summary>
    public class Tweener : Tween {
        internal readonly Func<float[]> getter;
        internal readonly Action<float[]> setter;
        internal readonly float[] end;
        internal float[] start, change;
        internal bool snapping, wrapAngles;

        internal Tweener(object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration) {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        internal override void Capture() {
            start = getter();
            change = new float[start.Length];
            for (int i = 0; i < start.Length; i++) {
                float c = relative ? end[i] : end[i] - start[i];
                if (wrapAngles && !relative) {
                    c %= 360f;
                    if (c > 180f) c -= 360f;
                    else if (c < -180f) c += 360f;
                }
                change[i] = c;
            }
        }

        internal override void Render(float local, int loop, bool callbacks) {
            float t = duration > 0 ? local / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Eases.Evaluate(ease, easeCurve, t) + (loopType == LoopType.Incremental ? loop : 0));
        }

        internal override void RenderStart() { Apply(0); }

        void Apply(float e) {
            if (TargetGone) return;
            var v = new float[start.Length];
            for (int i = 0; i < v.Length; i++) {
                v[i] = start[i] + change[i] * e;
                if (snapping) v[i] = MathF.Round(v[i]);
            }
            setter(v);
        }
    }

    /// <summary>Timeline of nested tweens, intervals and callbacks.</summary>
    public sealed class Sequence : Tween {
        struct Item {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastAt, lastTime = -1;
        int lastLoop;

        internal Sequence() { }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastAt, t); }

        public Sequence Insert(float atPosition, Tween t) {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            TweenManager.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.delay + t.Full);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback) {
            Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        public Sequence AppendInterval(float interval) {
            lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval) {
            for (int i = 0; i < items.Count; i++) {
                Item it = items[i];
                it.at += interval;
                items[i] = it;
            }
            lastAt = 0;
            duration += interval;
            return this;
        }

        void Add(Item it) {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > it.at) i--;
            items.Insert(i, it);
            lastAt = it.at;
        }

        internal override void Render(float local, int loop, bool callbacks) {
            if (loop > lastLoop) {
                bool prevBack = loopType == LoopType.Yoyo && lastLoop % 2 == 1;
                Seek(prevBack ? 0 : duration, callbacks);
                if (!active) return;
                if (loopType != LoopType.Yoyo) RenderStart();
                lastLoop = loop;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            Seek(back ? duration - local : local, callbacks);
        }

        internal override void RenderStart() {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null) items[i].tween.ResetToStart();
            lastTime = -1;
            lastLoop = 0;
        }

        void Seek(float time, bool callbacks) {
            float from = lastTime;
            lastTime = time;
            if (time >= from) {
                for (int i = 0; i < items.Count; i++) {
                    Item it = items[i];
                    if (it.tween != null) RenderItem(it, time, true, callbacks);
                    else if (callbacks && it.at > from && it.at <= time && it.callback != null) it.callback();
                    if (!active || lastTime != time) return;
                }
            } else {
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween != null) RenderItem(items[i], time, false, false);
            }
        }

        static void RenderItem(Item it, float time, bool forward, bool callbacks) {
            Tween t = it.tween;
            float local = time - it.at - t.delay;
            if (local < 0 || (!forward && local <= 0)) {
                if (t.started && (t.position > 0 || t.complete)) t.ResetToStart();
                return;
            }
            if (!t.started && !forward) return;
            float target = Math.Min(local, t.Full);
            if (!t.started || target != t.position || (target >= t.Full && !t.complete)) t.Goto(target, callbacks);
        }

        internal override void Die(bool callbacks) {
            if (!active) return;
            foreach (Item it in items) {
                if (it.tween == null) continue;
                it.tween.active = false;
                it.tween.playing = false;
            }
            base.Die(callbacks);
        }
    }

    /// <summary>Returned by DOTween.Init.</summary>
    public sealed class DOTweenInit {
        /// <summary>
        /// Both capacities are ignored in this stub; DOTween uses them to set how many tweeners and
        /// sequences it can hold.
        /// </summary>
        public DOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }
    }

    public static class DOTween {
        public static DOTweenInit Init() { return new DOTweenInit(); }

        public static Sequence Sequence() { return new DG.Tweening.Sequence(); }

        /// <summary>Root tweens with the given target, or null when there are none.</summary>
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false) {
            List<Tween> list = TweenManager.ByTarget(target, playingOnly);
            return list.Count > 0 ? list : null;
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            if (t != null) { t.ease = ease; t.easeCurve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween {
            if (t != null) { t.ease = Ease.INTERNAL_Custom; t.easeCurve = animCurve; }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            if (t != null) { t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween {
            if (t != null) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween {
            if (t != null) t.relative = isRelative;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
    }

    /// <summary>Control of a tween; each is a no-op on a null tween, as in DOTween.</summary>
    public static class TweenExtensions {
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.DoPlay(); return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.DoPause(); return t; }
        public static void Restart(this Tween t, bool includeDelay = true) { if (t != null) t.DoReset(includeDelay, true); }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null) t.DoReset(includeDelay, false); }
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }

        public static void Kill(this Tween t, bool complete = false) {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) t.DoComplete();
            t.Die(true);
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
    }
}

namespace DG.Tweening.Core {
    /// <summary>Keeps the root tweens and advances them once per frame.</summary>
    internal static class TweenManager {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() {
            Player.Updating += Update;
            Player.Resetting += Clear;
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Update() {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.parent == null) {
                    // Safe mode, as DOTween's default: an error inside a tween or its callbacks is logged, the rest go on.
                    try { t.Tick(dt); }
                    catch (System.Exception e) { Debug.LogWarning("An error inside a tween callback was taken care of > " + e.Message); }
                }
        }

        static void Clear() {
            foreach (Tween t in tweens.ToArray()) t.Die(false);
            tweens.Clear();
        }

        internal static List<Tween> ByTarget(object target, bool playingOnly) {
            var list = new List<Tween>();
            foreach (Tween t in tweens)
                if (t.active && t.target != null && ReferenceEquals(t.target, target) && (!playingOnly || t.playing)) list.Add(t);
            return list;
        }
    }

    /// <summary>Easing functions: each family's In curve, mirrored for Out and InOut.</summary>
    internal static class Eases {
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t) {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.INTERNAL_Custom) return curve != null ? curve.Evaluate(t) : t;
            if (ease == Ease.Unset || ease > Ease.INTERNAL_Custom) ease = Ease.OutQuad;
            int k = (int)ease - (int)Ease.InSine, family = k / 3;
            switch (k % 3) {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                // In this stub every InOut ease mirrors its In curve; DOTween's InOutBack instead
                // scales its overshoot by 1.525, so that curve overshoots further there.
                default: return t < 0.5f ? In(family, 2f * t) * 0.5f : 1f - In(family, 2f - 2f * t) * 0.5f;
            }
        }

        static float In(int family, float t) {
            switch (family) {
                case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0 ? 0 : MathF.Pow(2f, 10f * t - 10f);
                case 6: return 1f - MathF.Sqrt(MathF.Max(0, 1f - t * t));
                case 7: return t <= 0 || t >= 1 ? t : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * 2f * MathF.PI / 3f);
                // Overshoot is fixed at 1.70158 in this stub, DOTween's default; DOTween also
                // accepts another overshoot through SetEase, which this stub cannot take.
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - BounceOut(1f - t);
            }
        }

        static float BounceOut(float t) {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
