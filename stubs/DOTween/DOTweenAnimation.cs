// Stand-in for the DOTween tween library: the DOTweenAnimation and DOTweenPath components, each building one tween from its fields.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, UIAnchoredPosition }

    /// <summary>Builds its tween in Awake; the DO* methods act on the tweens of every DOTweenAnimation on its GameObject.</summary>
    public class DOTweenAnimation : MonoBehaviour {
        public DOTweenAnimationType animationType;
        /// <summary>Tweened component; by default the fitting one on this GameObject.</summary>
        public Component target;
        public string id = "";
        public float duration = 1f, delay;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public bool isRelative, optionalBool0, autoPlay = true, autoKill = true;
        public RotateMode optionalRotationMode;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = Color.white;
        public string endValueString = "";
        public bool hasOnStart, hasOnPlay, hasOnUpdate, hasOnStepComplete, hasOnComplete;
        public UnityEvent onStart = new UnityEvent(), onPlay = new UnityEvent(), onUpdate = new UnityEvent(),
            onStepComplete = new UnityEvent(), onComplete = new UnityEvent();
        public Tween tween;

        bool enabledBefore;

        void Awake() { CreateTween(); }

        void OnEnable() {
            if (enabledBefore && autoPlay) tween.Restart();
            enabledBefore = true;
        }

        void CreateTween() {
            switch (animationType) {
                case DOTweenAnimationType.Move:
                    RectTransform rt = Get<Transform>() as RectTransform;
                    // On a RectTransform this stub passes endValueV3 to DOAnchorPos, so z is
                    // dropped; DOTween's component moves anchoredPosition3D with DOAnchorPos3D.
                    tween = rt != null ? rt.DOAnchorPos(endValueV3, duration, optionalBool0) : Get<Transform>()?.DOMove(endValueV3, duration, optionalBool0);
                    break;
                case DOTweenAnimationType.LocalMove: tween = Get<Transform>()?.DOLocalMove(endValueV3, duration, optionalBool0); break;
                case DOTweenAnimationType.Rotate: tween = Get<Transform>()?.DORotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.LocalRotate: tween = Get<Transform>()?.DOLocalRotate(endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.Scale:
                    // Uniform (endValueFloat) when optionalBool0 is set or no vector end value was given.
                    bool uniform = optionalBool0 || (endValueV3.x == 0 && endValueV3.y == 0 && endValueV3.z == 0);
                    tween = Get<Transform>()?.DOScale(uniform ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                    break;
                // Only a UI Graphic is coloured in this stub; DOTween's component also colours
                // sprites, renderer materials and lights, which get no tween here.
                case DOTweenAnimationType.Color: tween = Get<Graphic>()?.DOColor(endValueColor, duration); break;
                case DOTweenAnimationType.Fade:
                    CanvasGroup cg = target is Graphic ? null : Get<CanvasGroup>();
                    tween = cg != null ? cg.DOFade(endValueFloat, duration) : Get<Graphic>()?.DOFade(endValueFloat, duration);
                    break;
                // This stub always types with rich text on and no scramble; DOTween's component
                // passes optionalBool0 as richTextEnabled, along with its scramble mode and
                // characters.
                case DOTweenAnimationType.Text: tween = Get<Text>()?.DOText(endValueString, duration); break;
                case DOTweenAnimationType.UIAnchoredPosition: tween = Get<RectTransform>()?.DOAnchorPos(endValueV2, duration, optionalBool0); break;
            }
            if (tween == null) return;
            tween.SetId(id).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetRelative(isRelative);
            if (easeType == Ease.INTERNAL_Custom) tween.SetEase(easeCurve);
            else tween.SetEase(easeType);
            if (hasOnStart && onStart != null) tween.OnStart(onStart.Invoke);
            if (hasOnPlay && onPlay != null) tween.OnPlay(onPlay.Invoke);
            if (hasOnUpdate && onUpdate != null) tween.OnUpdate(onUpdate.Invoke);
            if (hasOnStepComplete && onStepComplete != null) tween.OnStepComplete(onStepComplete.Invoke);
            if (hasOnComplete && onComplete != null) tween.OnComplete(onComplete.Invoke);
            tween.OnKill(() => tween = null);
            if (!autoPlay) tween.Pause();
        }

        T Get<T>() where T : Component {
            T c = target != null ? (target as T ?? target.GetComponent<T>()) : GetComponent<T>();
            return c != null ? c : null; // a missing component becomes a real null for ?.
        }

        /// <summary>Live tweens built by the DOTweenAnimations of this GameObject, optionally only those with the id.</summary>
        List<Tween> Tweens(string byId = null) {
            var list = new List<Tween>();
            foreach (DOTweenAnimation a in gameObject.GetComponents<DOTweenAnimation>())
                if (a.tween != null && a.tween.active && (byId == null || (a.tween.id as string) == byId)) list.Add(a.tween);
            return list;
        }

        public List<Tween> GetTweens() { return Tweens(); }
        public void DOPlay() { foreach (Tween t in Tweens()) t.Play(); }
        public void DOPause() { foreach (Tween t in Tweens()) t.Pause(); }
        public void DORewind() { foreach (Tween t in Tweens()) t.Rewind(); }
        public void DOComplete() { foreach (Tween t in Tweens()) t.Complete(); }
        public void DOPlayById(string id) { foreach (Tween t in Tweens(id ?? "")) t.Play(); }
        public void DORestartById(string id) { foreach (Tween t in Tweens(id ?? "")) t.Restart(); }
    }

    /// <summary>Moves its transform's localPosition along the waypoints, piecewise linear by length, over duration.</summary>
    public class DOTweenPath : MonoBehaviour {
        public float duration = 1f, delay;
        public List<Vector3> wps = new List<Vector3>();
        public bool autoPlay = true, autoKill = true;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        public string id = "";
        public Tween tween;

        void Awake() {
            Transform tr = transform;
            var points = new List<Vector3>();
            tween = new Tweener(tr, () => {
                points.Clear();
                points.Add(tr.localPosition);
                if (wps != null) points.AddRange(wps);
                return new[] { 0f };
            }, v => tr.localPosition = PointAt(points, v[0]), new[] { 1f }, duration)
                .SetId(id).SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType).SetAutoKill(autoKill);
            if (!autoPlay) tween.Pause();
        }

        public void DOPlay() { tween.Play(); }
        public void DOPause() { tween.Pause(); }
        public Tween GetTween() { return tween; }

        static Vector3 PointAt(List<Vector3> points, float f) {
            float total = 0;
            for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
            float left = Math.Clamp(f, 0f, 1f) * total;
            for (int i = 1; i < points.Count; i++) {
                float len = Vector3.Distance(points[i - 1], points[i]);
                // Waypoints are joined by straight segments at constant speed in this stub;
                // DOTweenPath can also follow CatmullRom curves through them.
                if (left <= len && len > 0) return Vector3.Lerp(points[i - 1], points[i], left / len);
                left -= len;
            }
            return points[points.Count - 1];
        }
    }
}
