// Stand-in for the DOTween tween library: shortcut extensions that tween engine components.
using System;
using System.Text;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
            return new Tweener(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration) {
            return new Tweener(target, () => new[] { target.color.a }, v => {
                Color c = target.color;
                c.a = v[0];
                target.color = c;
            }, new[] { endValue }, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) {
            return new Tweener(target, () => Floats(target.color), v => {
                Color c = target.color;
                c.r = v[0]; c.g = v[1]; c.b = v[2]; c.a = v[3];
                target.color = c;
            }, Floats(endValue), duration);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) {
            return new Tweener(target, () => new[] { target.volume }, v => target.volume = v[0], new[] { endValue }, duration);
        }

        /// <summary>Types endValue in; with a ScrambleMode the not yet typed tail shows random characters.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) {
            string from = "", to = endValue ?? "";
            return new Tweener(target, () => { from = target.text ?? ""; return new[] { 0f }; },
                v => target.text = Typed(from, to, v[0], richTextEnabled, Charset(scrambleMode, scrambleChars)),
                new[] { 1f }, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
            var t = new Tweener(target, () => Floats(target.position), v => target.position = V3(v), Floats(endValue), duration);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
            var t = new Tweener(target, () => Floats(target.localPosition), v => target.localPosition = V3(v), Floats(endValue), duration);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) {
            var t = new Tweener(target, () => new[] { target.localPosition.y }, v => {
                Vector3 p = target.localPosition;
                p.y = v[0];
                target.localPosition = p;
            }, new[] { endValue }, duration);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            return new Tweener(target, () => Floats(target.localScale), v => target.localScale = V3(v), Floats(endValue), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) {
            var t = new Tweener(target, () => new[] { target.anchoredPosition.x, target.anchoredPosition.y },
                v => target.anchoredPosition = new Vector2(v[0], v[1]), new[] { endValue.x, endValue.y }, duration);
            t.snapping = snapping;
            return t;
        }

        /// <summary>Kills the root tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) {
            var list = TweenManager.ByTarget(target, false);
            foreach (Tween t in list) t.Kill(complete);
            return list.Count;
        }

        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode) {
            Action<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) {
                Quaternion from = Quaternion.identity;
                return new Tweener(target, () => { from = local ? target.localRotation : target.rotation; return new float[3]; },
                    v => set(mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(V3(v)) : Quaternion.Euler(V3(v)) * from),
                    Floats(endValue), duration);
            }
            var t = new Tweener(target, () => Floats(local ? target.localEulerAngles : target.eulerAngles),
                v => set(Quaternion.Euler(V3(v))), Floats(endValue), duration);
            t.wrapAngles = mode == RotateMode.Fast;
            return t;
        }

        static float[] Floats(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        static float[] Floats(Color c) { return new[] { c.r, c.g, c.b, c.a }; }
        static Vector3 V3(float[] v) { return new Vector3(v[0], v[1], v[2]); }

        static string Charset(ScrambleMode mode, string custom) {
            switch (mode) {
                case ScrambleMode.All: return "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
                case ScrambleMode.Uppercase: return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                case ScrambleMode.Lowercase: return "abcdefghijklmnopqrstuvwxyz";
                case ScrambleMode.Numerals: return "0123456789";
                case ScrambleMode.Custom: return string.IsNullOrEmpty(custom) ? null : custom;
                default: return null;
            }
        }

        /// <summary>The first part of to (rich-text tags kept whole) followed by the scrambled or old tail.</summary>
        static string Typed(string from, string to, float t, bool rich, string scramble) {
            if (t >= 1f) return to;
            Walk(to, int.MaxValue, rich, out int total);
            int shown = (int)(total * Math.Max(0f, t));
            string head = to.Substring(0, Walk(to, shown, rich, out _));
            if (scramble == null) return from.Length > shown ? head + from.Substring(shown) : head;
            var sb = new StringBuilder(head);
            for (int i = shown; i < total; i++) sb.Append(scramble[UnityEngine.Random.Range(0, scramble.Length)]);
            return sb.ToString();
        }

        /// <summary>Index in s after n visible characters (and any tags right after them); seen counts them.</summary>
        static int Walk(string s, int n, bool rich, out int seen) {
            int i = 0;
            seen = 0;
            while (i < s.Length) {
                if (rich && s[i] == '<') {
                    int close = s.IndexOf('>', i);
                    if (close > i) { i = close + 1; continue; }
                }
                if (seen == n) break;
                seen++;
                i++;
            }
            return i;
        }
    }
}
