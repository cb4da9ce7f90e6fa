/*
 * Tests level puzzle components by building small trees of RectTransform objects and driving them
 * with simulated input. Each test creates its objects with the helper factories, sets their
 * fields, and wires their UnityEvents to Print calls so the test can count each firing with Said.
 * It then plays taps, drags, raw pointer events, accelerometer values and key presses through
 * Player, advancing frames or seconds between steps. Finally it checks positions, alphas, sprite
 * indices, sounds and event counts. Most tests build under a bare Root() and activate it with Go;
 * Level() instead boots the game and opens level 1 through the main menu, which gives the test a
 * working inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Tilt = AccelerometerListener.Action;

/// <summary>Level parts (jobs 32–37) built as a level prefab holds them, and job 38's public calls.</summary>
public class PuzzleTests : GameTest {
    /// <summary>
    /// Creates a named object with a RectTransform, placed at (x, y) with size (w, h). SetParent
    /// with worldPositionStays false keeps these values local to the parent, and a null parent
    /// leaves the object at the top level. By default an Image is added, which makes the object
    /// visible and a raycast target and lets Alpha read its colour; pass image false for objects
    /// that must not catch pointer input.
    /// </summary>
    static GameObject N(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool image = true) {
        var go = new GameObject(name, typeof(RectTransform));
        var r = (RectTransform)go.transform;
        r.SetParent(parent, false);
        (r.anchoredPosition, r.sizeDelta) = (V(x, y), V(w, h));
        if (image) go.AddComponent<Image>();
        return go;
    }
    /// <summary>
    /// Same as N, then adds component T and returns it, so a component and its object are made in
    /// one call.
    /// </summary>
    static T M<T>(string name, Transform p, float x = 0, float y = 0, float w = 100, float h = 100, bool image = true) where T : Component => N(name, p, x, y, w, h, image).AddComponent<T>();
    /// <summary>
    /// An empty 1 by 1 holder with no Image, for logic-only components that must not block taps on
    /// anything beneath them.
    /// </summary>
    static T E<T>(string name, Transform p) where T : Component => M<T>(name, p, 0, 0, 1, 1, false);
    /// <summary>
    /// Accepts either a GameObject or any component on one. Any other Object fails the cast and
    /// throws.
    /// </summary>
    static T Add<T>(UnityEngine.Object o) where T : Component => (o as GameObject ?? ((Component)o).gameObject).AddComponent<T>();
    static AudioSource Au(Component c) => Add<AudioSource>(c);
    /// <summary>
    /// A scale tween to 1.1 that neither plays on start nor is killed when it ends, so the
    /// component that owns it can play it again on demand.
    /// </summary>
    static DOTweenAnimation Anim(Component c) {
        var a = Add<DOTweenAnimation>(c);
        (a.animationType, a.endValueFloat, a.autoPlay, a.autoKill) = (DOTweenAnimationType.Scale, 1.1f, false, false);
        return a;
    }
    static void Go(Transform c) => c.gameObject.SetActive(true);
    /// <summary>
    /// GameObject.Find returns only active objects, so a null result also means the object is
    /// inactive. The Target022 test relies on this for its hidden arrows.
    /// </summary>
    static GameObject F(string name) => GameObject.Find(name);
    /// <summary>
    /// Screen point of a named object, used as the coordinate for taps, drags and pointer events.
    /// </summary>
    static Vector2 P(string name) => Player.ScreenPoint(F(name));
    static Vector2 V(float x, float y) => new Vector2(x, y);
    static Vector2 Pos(Component c) => ((RectTransform)c.transform).anchoredPosition;
    static float Alpha(GameObject g) => g.GetComponent<Image>().color.a;
    /// <summary>
    /// Vector match within a distance of 0.01, for positions produced by float arithmetic.
    /// </summary>
    static void Near(Vector2 e, Vector2 a) => Assert.True((e - a).magnitude < 0.01f, $"expected {e}, got {a}");
    /// <summary>
    /// Each call adds a fresh "Done" Element under c and a persistent call to its Print with the
    /// given text. Said(text) then returns how many times the event fired.
    /// </summary>
    static void Print(UnityEventBase e, Transform c, string what = "solved") => e.AddPersistentCall(E<Element>("Done", c), "Print", what);
    int Solved => Said("solved");

    // Boots, then opens level 1, built by the action, with Play.
    void Level(Action<Transform> build) {
        Boot();
        Resources.Register("Levels/Level_001", () => {
            // The level root has no parent and no Image, and its LevelController is given id 1 to
            // match the path registered above.
            var root = N("Level_001", null, 0, 0, 650, 900, false);
            root.AddComponent<LevelController>().levelId = 1;
            build(root.transform);
            return root;
        });
        Tap("CanvasGUI/MainMenuScene/PlayButton", 2);
    }

    /// <summary>
    /// Taps a scene item, lets a second pass, then taps the inventory slot, so the item becomes the
    /// selected one before the next interaction.
    /// </summary>
    void Pick(string item, int slot = 1) {
        Player.Tap(F(item)); Player.Run(1);
        Tap("CanvasGUI/GameScene/GameGUIPanel/Inventory/Slot" + slot);
    }

    [Fact]
    public void Job32_RubCountsPointerMovesWhileItsItemIsActive() {
        // The dirt responds only while the Key is the selected item. targetValue 4 is the number
        // of rubs needed, and the alpha modifier fades the dirt towards 0 as rubbing goes on.
        Level(l => {
            var dirt = N("Dirt", l, 100, 0, 200, 200);
            var rub = Add<RubListenner>(dirt);
            (rub.targetEntity, rub.targetValue, rub.disableTouch) = (Add<InventoryItem>(N("Key", l, -200, 250)), 4, true);
            Add<RubListennerAlphaModifier>(dirt).targetValue = 0;
            Add<Touchable>(dirt);
            Print(rub.onAction, l, "rubbed");
        });
        var dirt = F("Dirt"); Vector2 p = P("Dirt");
        // The Key has not been picked yet, so this drag must leave the dirt fully opaque.
        Player.Drag(p, p + V(60, 0));
        Assert.Equal(1, Alpha(dirt));
        Pick("Key");
        // The first short move with the Key selected is expected to halve the alpha.
        Player.PointerDown(p); Player.Run(0.1f);
        Player.PointerMove(p + V(10, 0)); Player.Frame();
        Assert.Equal(0.5f, Alpha(dirt), 3);
        // p + 200 lies beyond the 200-wide dirt, whose centre is p, so this move must not change
        // the alpha.
        Player.PointerMove(p + V(200, 0)); Player.Frame();
        Assert.Equal(0.5f, Alpha(dirt), 3);
        // Four more small moves inside the dirt finish the rub. The final check expects the dirt
        // fully faded, onAction fired once, and touch turned off because disableTouch is set.
        for (int i = 0; i < 4; i++) { Player.PointerMove(p + V(i * 5, 5)); Player.Frame(); }
        Player.PointerUp(p); Player.Frame();
        Assert.Equal((0f, 1, false), (Alpha(dirt), Said("rubbed"), dirt.GetComponent<Touchable>().touchable));
    }

    [Fact]
    public void RubOnMobileCountsTouchesThatDesktopHoverMisses() {
        // The Cover is created after Rub, so it sits above it and takes the raycast. On desktop
        // the rub sees no input through the cover; once Application.isMobilePlatform is true, the
        // same pointer sequence is counted.
        var c = Root();
        var rub = M<RubListenner>("Rub", c, 50, 0, 200, 200); rub.targetValue = 2;
        Print(rub.onAction, c, "rubbed");
        N("Cover", c, 0, 0, 300, 300);
        Go(c);
        // One rub is a press on Rub, a 5-unit move, and a release away from it. With targetValue
        // 2, a single counted gesture is expected to fire onAction once.
        void Rub() { Player.PointerDown(P("Rub")); Player.Frame(); Player.PointerMove(P("Rub") + V(5, 5)); Player.Frame(); Player.PointerUp(V(0, 0)); }
        Rub();
        Assert.Equal(0, Said("rubbed"));
        Application.isMobilePlatform = true;
        Rub();
        Assert.Equal(1, Said("rubbed"));
    }

    [Fact]
    public void Job33_TiltMovesWithinBoundsAndShakeFires() {
        var c = Root();
        // Bounds at (50, 0) with size 200 by 100 span x from -50 to 150 and y from -50 to 50. The
        // clamped positions expected below are its upper-right and lower-right corners.
        var b = M<Objects.Bounds>("Bounds", c, 50, 0, 200, 100, false);
        var ball = M<AccelerometerListener>("Ball", c);
        (ball.action, ball.bounds) = (Tilt.Move, b);
        var push = M<AccelerometerListener>("Body", c);
        (push.action, push.scale) = (Tilt.MoveRigidbody, 2);
        var rb = Add<Rigidbody2D>(push);
        // Pin starts at (300, -300), outside the rect, and is expected to be pulled to the nearest
        // corner (150, -50).
        var pin = M<PositionBounds>("Pin", c, 300, -300); pin.bounds = b.rect;
        Print(M<ShakeListener>("Shake", c).onAction, c, "shaken");
        var every = M<ShakeListener>("CtrlT", c);
        (every.requiredShake, every.disableOnAction) = (100, false);
        Print(every.onAction, c, "ctrl-t");
        Go(c);
        // A constant tilt of (1, 0.5). After one second the ball is expected at (30, 15), and the
        // rigidbody velocity is expected to equal the tilt.
        Input.acceleration = new Vector3(1, 0.5f, 0);
        Player.Run(1);
        Near(V(30, 15), Pos(ball));
        Near(V(1, 0.5f), rb.velocity);
        Near(V(150, -50), Pos(pin));
        // Five more seconds carry the ball past the edges, so it stays clamped at the corner (150,
        // 50). A steady tilt is not a shake.
        Player.Run(5);
        Near(V(150, 50), Pos(ball));
        Assert.Equal(0, Said("shaken"));
        // Three frames of x alternating between -3 and 1 count as one shake for the default
        // listener.
        for (int i = 0; i < 3; i++) { Input.acceleration = new Vector3(i % 2 == 0 ? -3 : 1, 0.5f, 0); Player.Frame(); }
        Assert.Equal(1, Said("shaken"));
        // Thirty frames of Ctrl+T are expected to fire the repeating listener exactly twice.
        for (int i = 0; i < 30; i++) { Input.Press(KeyCode.LeftControl, KeyCode.T); Player.Frame(); }
        Assert.Equal(2, Said("ctrl-t"));
    }

    [Fact]
    public void Job34_HintAnimatesAfterItsDelayPassesTouchesAndHides() {
        var c = Root();
        // A tappable Entity under all the hints, used to see whether taps pass through a hint.
        Print(M<Entity>("Under", c, 0, 0, 300, 300).onClick, c, "under");
        // Each hint has an Image child that is animated, and playOnStart makes it begin by itself
        // once active.
        Hint H(string name, Hint.Type t, float x) { var h = M<Hint>(name, c, x, 0, 100, 100, false); N("Image", h.transform); (h.type, h.playOnStart) = (t, true); return h; }
        var point = H("Point", Hint.Type.Point, 0); point.delay = 0.5f;
        var shake = H("Shake", Hint.Type.Shacke, 200);
        var swipe = H("Swipe", Hint.Type.Swipe, -200); swipe.targetPos = V(-200, 300);
        var rotate = H("Rotate", Hint.Type.DeviceRotate, 400);
        Transform Img(Hint h) => h.transform.Find("Image");
        Go(c);
        // Point has a 0.5 s delay, so one frame after activation it is still hidden.
        Player.Frame();
        Assert.False(point.gameObject.activeSelf);
        Player.Run(0.18f);
        // At 0.18 s the shake hint's image is expected to be rotated to 350 degrees, that is, -10.
        Assert.Equal(350, Img(shake).localEulerAngles.z, 0);
        Player.Run(0.32f);
        Assert.True(point.gameObject.activeSelf);
        // At 0.5 s Point appears, with its image offset to (10, -50) as the start of its
        // animation.
        Assert.Equal(new Vector3(10, -50), Img(point).localPosition);
        // Swipe travels towards its targetPos y of 300 and is part-way there at 0.5 s. Once
        // finished at 1.4 s, it is expected exactly at 300.
        Assert.InRange(swipe.transform.localPosition.y, 50, 250);
        Player.Run(0.5f);
        Assert.Equal(1, Alpha(Img(point).gameObject), 2);
        Assert.InRange(Img(point).localPosition.y, -45, -5);
        // The device-rotate image is expected at -20 degrees one second in.
        Assert.Equal(340, Img(rotate).localEulerAngles.z, 0);
        Player.Run(0.4f);
        Assert.Equal(300, swipe.transform.localPosition.y, 0);
        // Point is tapped once before and once after touchable is set, and Under is expected to
        // see exactly one of the two taps.
        Player.Tap(point.gameObject);
        point.touchable = true;
        Player.Tap(point.gameObject);
        Assert.Equal(1, Said("under"));
        // Hide is expected to leave Point inactive within 0.6 s. For Swipe, it stops the movement,
        // so the position stays fixed after that.
        point.Hide();
        Player.Run(0.6f);
        Assert.False(point.gameObject.activeSelf);
        swipe.Hide();
        Player.Run(0.6f);
        var rest = swipe.transform.localPosition;
        Player.Run(0.5f);
        Assert.Equal(rest, swipe.transform.localPosition);
    }

    [Fact]
    public void Job35_ChangeSpriteStepsWithOffsetsAndBindFollowsItsTarget() {
        var c = Root();
        Sprite s0 = new Sprite("s0", 50, 50), s1 = new Sprite("s1", 80, 40);
        var img = N("Sprite", c, 100, 100).GetComponent<Image>();
        img.sprite = s1;
        var cs = Add<ChangeSprite>(img);
        // Three entries: s0 with no offset, s1 offset by (10, 5), and an empty entry with no
        // sprite.
        cs.sprites = new() { new() { sprite = s0 }, new() { sprite = s1, offset = V(10, 5) }, new() };
        var target = N("Target", c, 100, 0).transform;
        Bind B(string name, float percent) {
            var b = M<Bind>(name, c, 0, 50);
            (b.targetRect, b.percent) = ((RectTransform)target, percent);
            b.position = b.rotation = b.scale = b.active = true;
            return b;
        }
        var full = B("Full", 1); var half = B("Half", 0.5f);
        Go(c);
        // The image already shows s1, so on start its offset is applied: (100, 100) + (10, 5) =
        // (110, 105).
        Near(V(110, 105), Pos(img));
        // The empty entry hides the image by setting its colour to clear instead of assigning a
        // sprite.
        cs.Next();
        Assert.Equal(Color.clear, img.color);
        // Stepping past the last entry wraps to 0. s0 restores white, takes its own 50 by 50 size,
        // and removes the earlier offset, which puts the image back at (100, 100).
        cs.Next();
        Assert.Equal((0, Color.white, V(50, 50)), (cs.SpriteIndex, img.color, img.rectTransform.sizeDelta));
        Near(V(100, 100), Pos(img));
        // Prev from 0 wraps back to the empty entry at index 2.
        cs.Prev();
        Assert.Equal((2, Color.clear), (cs.SpriteIndex, img.color));
        // A negative x scale mirrors the x part of the offset: s1 is placed at (100 - 10, 100 + 5)
        // = (90, 105).
        img.transform.localScale = new Vector3(-1, 1, 1);
        cs.SetSprite(1);
        Assert.Equal((s1, Color.white), (img.sprite, img.color));
        Near(V(90, 105), Pos(img));
        ((RectTransform)target).anchoredPosition = V(200, 20);
        target.localEulerAngles = new Vector3(0, 0, 30);
        target.localScale = new Vector3(2, 2, 1);
        Player.Frame();
        Near(V(100, 70), Pos(full));
        Near(V(50, 60), Pos(half));
        Assert.Equal(30, full.transform.eulerAngles.z, 2); Assert.Equal(15, half.transform.eulerAngles.z, 2);
        Assert.Equal(2, full.transform.localScale.x, 3); Assert.Equal(1.5f, half.transform.localScale.x, 3);
        // With active set, deactivating the target also deactivates the Bind.
        target.gameObject.SetActive(false);
        Player.Frame();
        Assert.False(full.gameObject.activeSelf);
    }

    [Fact]
    public void Job36_SmallPartsRespondToTheirInput() {
        Level(l => {
            var press = M<PressButton>("Press", l, -150, 0);
            // With onTouchUp false, the tap sound plays on press rather than on release.
            Au(press);
            var stl = Add<SoundTouchListener>(press);
            (stl.sound, stl.onTouchUp) = (new AudioClip("tap", 0.2f), false);
            M<SoundButton>("Click", l, 150, 0);
            var mover = E<Element>("Mover", l);
            // Calls MoveDeltaTime on the Mover every update. One second later the Mover is
            // expected 30 units further right.
            Add<UpdateListener>(mover).onUpdate.AddPersistentCall(mover, "MoveDeltaTime", "1,0");
            var ball = N("Ball", l, 0, 200, 10, 10, false);
            // Hit and Miss both react only to collisions with the Ball. Each disables its collider
            // after firing, so a listener can fire at most once.
            foreach (var n in new[] { "Hit", "Miss" }) { var h = E<ColliderListener>(n, l); Add<BoxCollider2D>(h); h.target = ball; Print(h.onAction, l, "hit"); }
            var ra = E<RigidbodyActions>("Body", l);
            // The body is kinematic, yet the AddForce call on press is expected to give it a
            // velocity of (1, 0).
            ra.rigidbody2D = Add<Rigidbody2D>(ra); ra.rigidbody2D.isKinematic = true;
            var force = Add<Value>(ra); force.Vector2 = V(50, 0);
            var seq = E<AudioSequence>("Seq", l);
            (seq.sounds, seq.sequenceString) = (new[] { new AudioClip("a", 0.5f), new AudioClip("b", 0.3f) }, "101");
            var cell = M<Cell028>("Cell", l, 0, 100, 10, 10); cell.image = cell.GetComponent<Image>();
            var inner = E<Resetter>("Inner", l); inner.objects = new[] { cell.gameObject };
            // Resetters are nested: Outer resets Inner, which resets the Cell, whose alpha is
            // expected to reach 0 once the chain runs on release.
            var outer = E<Resetter>("Outer", l); outer.objects = new[] { inner.gameObject };
            var path = E<DOTweenPath>("Plane", l);
            (path.autoPlay, path.duration, path.easeType, path.wps) = (false, 2, Ease.Linear, new() { new Vector3(100, 0), new Vector3(100, 100) });
            var plane = Add<Plane2Controller>(path); plane.path = path;
            Print(press.onDown, l, "down");
            press.onDown.AddPersistentCall(ra, "AddForce", force);
            Print(press.onPress, l, "press");
            Print(press.onUp, l, "up");
            press.onUp.AddPersistentCall(seq, "Play");
            press.onUp.AddPersistentCall(outer, "Reset");
            // On release the plane runs its 2 s linear path to progress 0.5, expected to stop at
            // about (100, 0).
            press.onUp.AddPersistentCall(plane, "PlayToPosition", 0.5f);
        });
        var tap = F("Press").GetComponent<AudioSource>();
        Vector2 p = P("Press");
        Player.PointerDown(p); Player.Run(0.1f);
        // Holding for 0.1 s gives one onDown and five onPress firings, starts the tap sound, and
        // pushes the body.
        Assert.Equal((1, 5, true), (Said("down"), Said("press"), tap.isPlaying));
        Near(V(1, 0), F("Body").GetComponent<Rigidbody2D>().velocity);
        // Moving off the button counts as an up and stops the onPress firings. Moving back on
        // counts as a fresh down and resumes them.
        Player.PointerMove(p + V(300, 0)); Player.Run(0.1f);
        Assert.Equal((1, 5), (Said("up"), Said("press")));
        Player.PointerMove(p); Player.Frame();
        Assert.Equal((2, 6), (Said("down"), Said("press")));
        // The sound is stopped by hand, so the check after release shows that the release did not
        // start it again.
        tap.Stop();
        Player.PointerUp(p); Player.Frame();
        Assert.Equal((2, false, 0f), (Said("up"), tap.isPlaying, Alpha(F("Cell"))));
        var s = F("Seq").GetComponents<AudioSource>();
        Player.Run(0.4f);
        Assert.Equal((true, false), (s[0].isPlaying, s[1].isPlaying));
        Player.Run(0.5f);
        Assert.Equal((false, true), (s[0].isPlaying, s[1].isPlaying));
        float x = F("Mover").transform.localPosition.x;
        Player.Run(1);
        Assert.Equal(x + 30, F("Mover").transform.localPosition.x, 1);
        var plane = F("Plane").transform.localPosition;
        Assert.Equal(100, plane.x, 1); Assert.InRange(plane.y, 0, 3);
        // The SoundButton click is expected to play through the third AudioSource on the
        // SFXManager.
        var gui = SFXManager.Inst.GetComponents<AudioSource>()[2];
        Assert.False(gui.isPlaying);
        Player.Tap(F("Click"));
        Assert.True(gui.isPlaying);
        // Collision2D is built from the other object, so sending the message directly calls each
        // listener's handler with a chosen partner.
        F("Hit").SendMessage("OnCollisionEnter2D", new Collision2D(F("Ball")));
        // A collision with the Mover, which is not Miss's target, must neither fire Miss nor
        // disable it.
        F("Miss").SendMessage("OnCollisionEnter2D", new Collision2D(F("Mover")));
        bool On(string n) => F(n).GetComponent<Collider2D>().enabled;
        Assert.Equal((1, false, true), (Said("hit"), On("Hit"), On("Miss")));
        F("Miss").SendMessage("OnCollisionEnter2D", new Collision2D(F("Ball")));
        Assert.Equal((2, false), (Said("hit"), On("Miss")));
        NoExceptions();
    }

    [Fact]
    public void Job37_Ball018FillsTheIndicatorInsideTheListener() {
        var c = Root();
        var spot = M<BoxCollider2D>("Spot", c);
        var ball = M<Ball018>("Ball", c, 0, 0, 50, 50);
        var rb = Add<Rigidbody2D>(ball);
        // With no tilt and forceDelayRange (5, 5), the ball still gains a small velocity of 0.05
        // to 0.15 in the first second; tilt then adds velocity along x.
        Add<AccelerometerListener>(ball).action = Tilt.MoveRigidbody;
        Print(Add<Events>(ball).events, c);
        (ball.listener, ball.indicator, ball.fillAmount, ball.forceDelayRange, ball.forceMultiplier, ball.moveAudio) =
            ((RectTransform)spot.transform, N("Bar", c).GetComponent<Image>(), 1, V(5, 5), 10, Au(ball));
        // The bar starts empty. fillAmount 1 is the ball's setting that the bar fills towards.
        ball.indicator.fillAmount = 0;
        Go(c);
        Player.Run(1);
        Assert.InRange(rb.velocity.magnitude, 0.05f, 0.15f);
        Input.acceleration = new Vector3(1, 0);
        Player.Run(1);
        Assert.InRange(rb.velocity.x, 0.3f, 0.7f);
        void Send(string m) => ball.gameObject.SendMessage(m, spot);
        // The trigger message uses the Spot's own collider, the one set as the listener. Staying
        // inside for a second fills the bar to about 0.5 and plays the move sound.
        Send("OnTriggerEnter2D");
        Player.Run(1);
        Assert.Equal(0.5f, ball.indicator.fillAmount, 1);
        Assert.True(ball.moveAudio.isPlaying);
        // After leaving for 0.2 s, the bar is expected to have fallen to about 0.3.
        Send("OnTriggerExit2D");
        Player.Run(0.2f);
        Assert.Equal(0.3f, ball.indicator.fillAmount, 1);
        // Filling up solves the puzzle, freezes the rigidbody, and stops the sound.
        Send("OnTriggerEnter2D");
        Player.Run(1.5f);
        Assert.Equal((1, true, false), (Solved, rb.isKinematic, ball.moveAudio.isPlaying));
    }

    [Fact]
    public void Job37_Stone021StacksOnlyOnSmallerIdsAndSixSolve() {
        var c = Root();
        var puzzle = N("Puzzle", c, 0, 0, 600, 600, false);
        Print(Add<Events>(puzzle).events, c);
        var board = N("Board", puzzle.transform, 0, 0, 600, 600, false).transform;
        Container021 Peg(string name, float x, params int[] ids) {
            var peg = M<Container021>(name, board, x, -100, 150, 100); peg.sound = Au(peg);
            // The last stone in each list is the top one. It is the stone a drag from that peg
            // moves.
            peg.stones = ids.Select(i => { var s = M<Stone021>(name + i, board, 0, 0, 80, 20); s.id = i; Add<DragObject>(s); return s; }).ToList();
            return peg;
        }
        // A holds 6, B holds 1 to 4, and C holds 0 then 5. Pegs are named A, B and C, but the
        // third variable is d.
        var a = Peg("A", -200, 6); var b = Peg("B", 0, 1, 2, 3, 4); var d = Peg("C", 200, 0, 5);
        Go(c);
        // C's top stone 5 lands on B's top stone 4, which is smaller, so B grows to 5 stones.
        Player.Drag(P("C"), P("B")); Player.Run(0.4f);
        Assert.Equal((5, 1, 0), (b.stones.Count, d.stones.Count, Solved));
        // C's top stone is now 0, which cannot go onto 5. Both counts stay the same, and the stone
        // returns to slot 0 of C.
        Player.Drag(P("C"), P("B")); Player.Run(0.4f);
        Assert.Equal((5, 1), (b.stones.Count, d.stones.Count));
        Near(d.GetPos(0, 0), Pos(d.stones[0]));
        // Stone 6 onto 5 gives B six stones, and six on one peg solves the puzzle.
        Player.Drag(P("A"), P("B")); Player.Run(0.4f);
        Assert.Equal((6, 0, 1), (b.stones.Count, a.stones.Count, Solved));
        Near(b.GetPos(0, 5), Pos(b.stones[5]));
    }

    [Fact]
    public void Job37_Target022ShotsWithTheBowFeedThePassword() {
        Level(l => {
            Add<InventoryItem>(N("Bow", l, -200, 250)); Add<InventoryItem>(N("Key", l, 200, 250));
            var bag = E<ArrowsBag022>("Bag", l);
            bag.arrows = new[] { "Arrow1", "Arrow2" }.Select(n => (RectTransform)N(n, l, 0, 0, 10, 10).transform).ToList();
            bag.arrows.ForEach(a => { Anim(a); a.gameObject.SetActive(false); });
            var pass = E<PasswordListener>("Password", l); pass.password = "aa";
            Print(pass.onSuccess, l);
            var target = N("Target", l, 0, -100);
            Add<CircleCollider2D>(target).radius = 50;
            var t = Add<Target022>(target);
            (t.id, t.arrowsBag, t.passwordListener, t.sound) = ("a", bag, pass, Au(t));
        });
        var target = F("Target");
        Pick("Key");
        // With the Key selected, tapping the target does nothing, and the inactive Arrow1 stays
        // out of GameObject.Find.
        Player.Tap(target); Player.Frame();
        Assert.Null(F("Arrow1"));
        Pick("Bow", 2);
        // With the Bow in slot 2 selected, a tap plays the hit sound and shows Arrow1 within 35
        // units of the target's centre (0, -100).
        Player.Tap(target); Player.Frame();
        Assert.True(target.GetComponent<AudioSource>().isPlaying);
        Assert.InRange(Vector2.Distance(Pos(F("Arrow1").transform), V(0, -100)), 0, 35);
        Assert.Equal(0, Solved);
        // Each hit adds the target's id "a". The second hit completes the password "aa" and shows
        // the second arrow.
        Player.Tap(target); Player.Frame();
        Assert.Equal(1, Solved);
        Assert.NotNull(F("Arrow2"));
    }

    [Fact]
    public void Job37_Cell025TapRotatesNeighbourValues() {
        var c = Root();
        var board = M<ConditionChecker>("Board", c, 0, 0, 600, 600, false);
        Print(board.onAction, c);
        Cell025 Cell(string name, float x, int init, int target) {
            var cell = M<Cell025>(name, board.transform, x);
            // Each cell's ChangeSprite has three sprites, so a cell's state is its sprite index,
            // from 0 to 2.
            Add<ChangeSprite>(cell).sprites = Enumerable.Range(0, 3).Select(i => new ChangeSprite.Entry { sprite = new Sprite("" + i, 90, 90) }).ToList();
            (cell.tweenAnimation, cell.sound, cell.initState, cell.targetState) = (Anim(cell), Au(cell), init, target);
            // A second tween is added after the one assigned to tweenAnimation, so the cell
            // carries two DOTweenAnimations.
            Anim(cell);
            return cell;
        }
        var a = Cell("A", -150, 1, 1); var b = Cell("B", 0, 2, 0); var d = Cell("D", 150, 0, 2);
        // B has no neighbours of its own, so tapping it would change nothing else. A and D each
        // affect the two other cells.
        a.nearCells = new() { b, d }; d.nearCells = new() { a, b };
        board.conditions = new() { a, b, d };
        Go(c); Player.Frame();
        int Sprite(Cell025 k) => k.GetComponent<ChangeSprite>().SpriteIndex;
        // After tapping D, A is expected to show index 1. After tapping A, B should show 0, D
        // should show 2, the conditions should hold, and A's sound should play.
        Player.Tap(d.gameObject); Player.Frame();
        Assert.Equal(1, Sprite(a));
        Player.Tap(a.gameObject); Player.Frame();
        Assert.Equal((0, 2, 1, true), (Sprite(b), Sprite(d), Solved, a.sound.isPlaying));
    }

    [Fact]
    public void Job37_Round026TouchingValuesSumToNine() {
        var c = Root();
        var check = E<ConditionChecker>("Check", c);
        Print(check.onAction, c);
        var w1 = M<Round026>("W1", c); var w2 = M<Round026>("W2", c, 150, 0);
        (w1.values, w2.values) = (new[] { 0, 1, 2, 3, 4, 5 }, new[] { 0, 0, 0, 0, 6, 0 });
        (w1.nearRounds, w2.nearRounds) = (new[] { w2 }, new Round026[0]);
        // The check runs only at the end of each drag on W1, so the solve can only happen after a
        // rotation.
        Add<RotateDragObject>(w1).onEndDrag.AddPersistentCall(check, "Check");
        check.conditions = new() { w1, w2 };
        Go(c);
        // A point 40 units from W1's centre, at deg degrees counter-clockwise from straight up: 0
        // gives (0, 40) and 90 gives (-40, 0) relative to the centre.
        Vector2 At(float deg) => P("W1") + 40 * V(-Mathf.Sin(deg * Mathf.Deg2Rad), Mathf.Cos(deg * Mathf.Deg2Rad));
        Player.Drag(At(0), At(90));
        Assert.Equal(0, Solved);
        // The second drag is expected to leave W1 between 120 and 180 degrees, where its touching
        // value gives the sum of nine.
        Player.Drag(At(90), At(150));
        Assert.InRange(w1.transform.localEulerAngles.z, 120, 180);
        Assert.Equal(1, Solved);
    }

    [Fact]
    public void Job37_Puzzle028PathOfAdjacentCellsSumsToTheSolution() {
        var c = Root();
        var puzzle = M<Puzzle028>("Puzzle", c, 0, 0, 600, 200);
        (puzzle.solutionValue, puzzle.clickSound) = (5, Au(puzzle));
        Add<Touchable>(puzzle);
        var ok = Add<Events>(puzzle); ok.id = "OnSuccess";
        Print(ok.events, c);
        var reset = Add<Events>(puzzle); reset.id = "OnReset";
        var cover = N("Cover", c, 0, 0, 1, 1, false);
        Cell028 prev = null; int i = 0;
        // Cells C0 to C4 sit at x = -200, -100, 0, 100, 200. Each cell's left link points to the
        // cell before it.
        foreach (var v in new[] { "_1", "+", "4", "finish", "_3" }) {
            var cell = M<Cell028>("C" + i, puzzle.transform, -200 + 100 * i++);
            (cell.value, cell.image, cell.cover, cell.puzzle, cell.left) = (v, cell.GetComponent<Image>(), cover, puzzle, prev);
            reset.events.AddPersistentCall(cell, "Reset");
            prev = cell;
        }
        // Only one right link is set: C3's right points to C4.
        prev.left.right = prev;
        Go(c);
        // Tapping C4 and then C3 does not solve the puzzle; the running value stays 0 and C4 ends
        // fully transparent.
        Tap("C4"); Tap("C3", 0.4f);
        Assert.Equal((0, 0, 0f), (Solved, puzzle.curValue, Alpha(F("C4"))));
        // The sequence C0, C3, C1, C2, C3 is expected to bring curValue to 5, equal to
        // solutionValue, and to fire OnSuccess once.
        foreach (var n in new[] { "C0", "C3", "C1", "C2", "C3" }) Tap(n);
        Assert.Equal((5, 1), (puzzle.curValue, Solved));
    }

    [Fact]
    public void Job37_Bucket029PoursUntilTheFinishBucketTakesAFullOne() {
        var c = Root();
        Bucket029 B(string name, float x, int cap, int val) {
            var b = M<Bucket029>(name, c, x, 0, 120, 150);
            (b.capacity, b.value, b.hitSound, b.waterSound) = (cap, val, Au(b), Au(b));
            Add<Touchable>(b); M<Text>("Text", b.transform, 0, 0, 50, 20, false);
            return b;
        }
        // A starts full at 5/5, B is empty with capacity 2, and F is the empty finish bucket with
        // capacity 3.
        var a = B("A", -200, 5, 5); var b = B("B", 0, 2, 0); var f = B("F", 200, 3, 0);
        f.isFinishBucket = true;
        Print(Add<Events>(f).events, c);
        Go(c);
        string T(Bucket029 x) => x.GetComponentInChildren<Text>().text;
        void Pour(string to) { Player.Drag(P("A"), P(to)); Player.Run(0.4f); }
        // Pouring from A straight into F leaves A at 5/5 and does not solve the puzzle.
        Pour("F");
        Assert.Equal(("5/5", 0), (T(a), Solved));
        // A into B moves 2 and leaves 3; A into F moves the remaining 3. F is then full at 3/3 and
        // the puzzle is solved.
        Pour("B"); Pour("F");
        Assert.Equal(("0/5", "2/2", "3/3", 1), (T(a), T(b), T(f), Solved));
    }

    [Fact]
    public void Job37_Object033SwapsPicturePieces() {
        var c = Root();
        var check = E<ConditionChecker>("Check", c);
        Print(check.onAction, c);
        Object033 Piece(string name, float x) { var o = M<Object033>(name, c, x, 0); o.sound = Au(o); Add<DragObject>(o); return o; }
        var p1 = Piece("P1", -100); var p2 = Piece("P2", 100);
        Cell033 Cell(Object033 req, Object033 cur) { var k = E<Cell033>("K", c); (k.requiredObject, k.curObject, k.conditionChecker) = (req, cur, check); return k; }
        // Each cell holds the wrong piece: the first wants P1 but holds P2, the second the
        // reverse. After the first frame, P2 sits at (-100, 0).
        check.conditions = new() { Cell(p1, p2), Cell(p2, p1) };
        Go(c); Player.Frame();
        Near(V(-100, 0), Pos(p2));
        // Dragging P2 onto P1 swaps the two. Each cell then holds its required piece, P1 at (-100,
        // 0) and P2 at (100, 0), and the checker fires.
        Player.Drag(P("P2"), P("P1"));
        Player.Run(0.6f);
        Assert.Equal(1, Solved);
        Near(V(-100, 0), Pos(p1)); Near(V(100, 0), Pos(p2));
    }

    [Fact]
    public void Job37_Ball042RestartsOnABallAndCompletesOnFinish() {
        var c = Root();
        var ball = M<Ball042>("Ball", c, -100, 0, 30, 30);
        (ball.image, ball.hitSound, ball.errorSound, ball.particle) = (ball.GetComponent<Image>(), Au(ball), Au(ball), N("Particle", c, 0, 0, 10, 10, false));
        ball.particle.SetActive(false);
        (ball.rigidbody, ball.accelerometerListener, ball.events) = (Add<Rigidbody2D>(ball), Add<AccelerometerListener>(ball), Add<Events>(ball));
        ball.accelerometerListener.action = Tilt.MoveRigidbody;
        Print(ball.events.events, c);
        Go(c);
        // A tilt of 2 along x pushes the rigidbody right from its start at x = -100.
        Input.acceleration = new Vector3(2, 0);
        Player.Run(1);
        Assert.True(Pos(ball).x > -90);
        // Each hit object is created on the spot at (x, 100). The three hits differ only in name
        // and x, yet lead to different outcomes.
        void Hit(string name, float x = 0) => ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(N(name, c, x, 100, 10, 10, false)));
        Hit("Wall");
        Assert.True(ball.hitSound.isPlaying);
        // Hitting Ball_2 freezes the ball, shows the particle and plays the error sound. After 1.5
        // s the ball is back at (-100, 0), and 0.3 s later it is released again.
        Hit("Ball_2");
        Assert.True(ball.rigidbody.isKinematic && ball.particle.activeSelf && ball.errorSound.isPlaying);
        Player.Run(1.5f);
        Near(V(-100, 0), Pos(ball));
        Player.Run(0.3f);
        Assert.False(ball.rigidbody.isKinematic || ball.particle.activeSelf);
        // Hitting Finish at (150, 100) solves the puzzle within 0.3 s and moves the ball onto the
        // Finish position.
        Hit("Finish", 150);
        Player.Run(0.3f);
        Assert.Equal(1, Solved);
        Near(V(150, 100), Pos(ball));
    }

    [Fact]
    public void Job37_Puzzle045PairedCellsInOrder() {
        var c = Root();
        var puzzle = M<Puzzle045>("Puzzle", c, 0, 0, 600, 600, false);
        puzzle.passwordStr = "3412";
        Print(Add<Events>(puzzle).events, c);
        int n = 0;
        // K1 to K4 sit at x = -150, -75, 75 and 150. The pre-increment gives the first cell number
        // 1.
        puzzle.cells = new[] { -150f, -75, 75, 150 }.Select(x => {
            var k = M<Cell045>("K" + ++n, puzzle.transform, x, 0, 60, 60);
            (k.number, k.puzzle, k.rigidbody2D) = (n, puzzle, Add<Rigidbody2D>(k));
            return k;
        }).ToArray();
        Go(c); Player.Frame();
        // The puzzle is expected to have deactivated itself by the first frame. The test
        // reactivates it and calls OnPuzzleShowed by hand.
        Assert.False(puzzle.gameObject.activeSelf);
        puzzle.gameObject.SetActive(true); puzzle.OnPuzzleShowed();
        // Drags a cell towards a point relative to the puzzle centre in ten steps, one per frame,
        // then holds for 1.5 s before releasing.
        void Move(string cell, float x, float y) {
            Vector2 from = P(cell), to = P("Puzzle") + V(x, y);
            Player.PointerDown(from); Player.Frame();
            for (int i = 1; i <= 10; i++) { Player.PointerMove(Vector2.Lerp(from, to, i / 10f)); Player.Frame(); }
            Player.Run(1.5f); Player.PointerUp(to); Player.Frame();
        }
        // Dropping K1 back near its own start does not solve the puzzle.
        Move("K1", -150, 5);
        Assert.Equal(0, Solved);
        Move("K3", 75, 200);
        Move("K1", 75, 5);
        Move("K3", -150, 0);
        Assert.Equal(1, Solved);
        // K2 and K4 are never dragged but end next to their partners. Read from left to right the
        // cells are K3, K4, K1, K2, which spells the password "3412".
        Assert.Equal("(75.00, 0.00) (150.00, 0.00) (-150.00, 0.00) (-75.00, 0.00)", string.Join(" ", puzzle.cells.Select(Pos)));
    }

    [Fact]
    public void Job37_Puzzle046SwapsObjectsOnTheGrid() {
        var c = Root();
        var check = E<ConditionChecker>("Check", c);
        Print(check.onAction, c);
        var puzzle = M<Puzzle046>("Puzzle", c, 0, 0, 400, 400, false);
        (puzzle.cellSize, puzzle.gridRange, puzzle.startPositions) = (100, 2, "2,1");
        puzzle.cells = new[] { "K1", "K2" }.Select(n => { var k = E<Cell046>(n, puzzle.transform); k.conditionChecker = check; return k; }).ToArray();
        puzzle.objects = new[] { "O1", "O2" }.Select(n => { var o = M<Object046>(n, puzzle.transform); o.sound = Au(o); Add<DragObject>(o); return o; }).ToArray();
        check.conditions = new(puzzle.cells);
        Go(c); Player.Frame();
        // After the first frame, startPositions is expected to have put O2 at (-50, 50).
        Near(V(-50, 50), Pos(puzzle.objects[1]));
        // Dropping O2 on O1 swaps their cells: O1 moves to (-50, 50), O2 to (50, 50), and the
        // checker fires.
        Player.Drag(P("O2"), P("O1"));
        Player.Run(0.6f);
        Assert.Equal(1, Solved);
        Near(V(-50, 50), Pos(puzzle.objects[0])); Near(V(50, 50), Pos(puzzle.objects[1]));
    }

    [Fact]
    public void Job37_Ball048HolesResetAndButtonHolesStepTheSprite() {
        var c = Root();
        var cond = E<Condition>("Cond", c);
        cond.requirements = new();
        Print(cond.onAction, c);
        var reset = E<Events>("Puzzle", c); reset.id = "Reset";
        ChangeSprite Button(string name, float x) {
            var b = M<ChangeSprite>(name, c, x, 200, 40, 40);
            b.sprites = new() { new() { sprite = new Sprite("off", 40, 40) }, new() { sprite = new Sprite("on", 40, 40) } };
            Add<BoxCollider2D>(b);
            // Solving needs every button hole at sprite index 1. The puzzle's Reset event sets
            // each button back to index 0.
            cond.requirements.Add(new() { target = b, type = Condition.Requirement.Type.SpriteIndex, intValue = 1 });
            reset.events.AddPersistentCall(b, "SetSprite", 0);
            return b;
        }
        var b1 = Button("ButtonHole1", -100); var b2 = Button("ButtonHole2", 100);
        var ball = M<Ball048>("Ball", c, 0, -200, 30, 30);
        (ball.puzzleEvents, ball.hitSound, ball.hitButtonSound, ball.errorSound) = (reset, Au(ball), Au(ball), Au(ball));
        Add<Rigidbody2D>(ball); Add<AccelerometerListener>(ball);
        // The ball's Events run the condition check, so entering a button hole can trigger the
        // solve.
        Add<Events>(ball).events.AddPersistentCall(cond, "Check");
        var hole = M<BoxCollider2D>("Hole1", c, 0, 0, 40, 40);
        Go(c); Player.Frame();
        void Enter(Component other) => ball.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        // Entering a button hole sets it to index 1 and plays the button sound.
        Enter(b1);
        Assert.Equal((1, true), (b1.SpriteIndex, ball.hitButtonSound.isPlaying));
        // After falling into the plain hole, entering ButtonHole2 leaves it at 0 and plays the
        // error sound. The buttons are reset within 0.6 s, and the ball returns to (0, -200) a
        // second later.
        Enter(hole); Player.Frame(); Enter(b2);
        Assert.Equal((0, true), (b2.SpriteIndex, ball.errorSound.isPlaying));
        Player.Run(0.6f);
        Assert.Equal(0, b1.SpriteIndex);
        Player.Run(1);
        Near(V(0, -200), Pos(ball));
        // With the reset done, entering both button holes in turn meets both requirements and
        // solves the puzzle.
        Enter(b1); Enter(b2);
        Assert.Equal(1, Solved);
    }

    [Fact]
    public void Job38_InterpolationWaitForPreloadAndExposedGroups() {
        // Sine easing at 0.5 lies halfway between 10 and 20. SineIn at 0.5 is 1 - cos(π/4) ≈
        // 0.2929, and SineOut is sin(π/4) ≈ 0.7071.
        Assert.Equal(15, Interpolation.sine.Apply(10, 20, 0.5f), 4);
        Assert.Equal(0.2929f, new Interpolation.SineIn().Apply(0.5f), 4);
        Assert.Equal(0.7071f, new Interpolation.SineOut().Apply(0.5f), 4);
        var ping = new Interpolator(Interpolation.Type.Sine, 10, 20);
        // Act adds the elapsed time. The values fit a clamp at each end followed by a reversal:
        // 0.5 gives 15, another 0.7 overshoots and gives 20, 0.5 more gives 15 on the way back, 1
        // more reaches 10, and a final 0.5 gives 15 again.
        Assert.Equal(new[] { 15f, 20, 15, 10, 15 }, new[] { 0.5f, 0.7f, 0.5f, 1, 0.5f }.Select(d => (float)Math.Round(ping.Act(d), 3)));
        // Both expected values are the curves at progress 0.25: 1 - cos(π/8) ≈ 0.0761 and sin(π/8)
        // ≈ 0.3827.
        Assert.Equal(0.0761f, new Interpolator(Interpolation.Type.SineIn, 0, 1, 0.5f, false).Act(0.25f), 4);
        Assert.Equal(0.3827f, new Interpolator(Interpolation.Type.SineOut, 0, 1).Act(0.25f), 4);
        // expandedDict is shared by all instances, so it is cleared first. Without that, state
        // from an earlier run could change the default expected here.
        PrefabEvolution.ExposedPropertyGroup.expandedDict.Clear();
        var g = new PrefabEvolution.ExposedPropertyGroup { Id = 7 };
        Assert.True(g.Expanded);
        g.Expanded = false;
        // A new group with the same Id sees the stored state. A group with a different Id keeps
        // the default, expanded.
        Assert.False(new PrefabEvolution.ExposedPropertyGroup { Id = 7 }.Expanded);
        g.Expanded = true;
        Assert.True(new PrefabEvolution.ExposedPropertyGroup { Id = 7 }.Expanded);
        Assert.True(new PrefabEvolution.ExposedPropertyGroup { Id = 8 }.Expanded);
        Boot();
        var frames = new List<int>();
        System.Collections.IEnumerator Wait(int n) { frames.Add(Time.frameCount); yield return WaitFor.Frames(n); frames.Add(Time.frameCount); }
        // Both coroutines log the frame when they start and when they resume. After subtracting
        // the first frame the deltas are 0, 0, 0, 3, so Frames(0) resumes in the same frame it
        // started.
        LevelManager.Inst.StartCoroutine(Wait(3)); LevelManager.Inst.StartCoroutine(Wait(0));
        var level = LevelManager.Inst.GetLevel(12);
        Assert.False(LevelResourcesManager.Inst.IsStageAndLevelPrefabsLoaded(level));
        // Level 51 has no entry, so preloading it only logs a warning. Level 12 is expected to
        // finish loading within 0.5 s.
        LevelManager.Inst.PreloadLevel(12); LevelManager.Inst.PreloadLevel(51);
        Player.Run(0.5f);
        Assert.True(LevelResourcesManager.Inst.IsStageAndLevelPrefabsLoaded(level));
        Assert.Contains("Warning: [LevelManager] PreloadLevel: 51 - is NULL!", log);
        Assert.Equal(new[] { 0, 0, 0, 3 }, frames.Select(f => f - frames[0]).OrderBy(f => f));
        // Level 13's name is changed to one with no prefab and it is preloaded twice. Level 14
        // must still finish loading after the failed request.
        LevelManager.Inst.GetLevel(13).name = "Missing";
        foreach (int id in new[] { 13, 13, 14 }) LevelManager.Inst.PreloadLevel(id);
        Player.Run(1);
        Assert.True(LevelResourcesManager.Inst.IsStageAndLevelPrefabsLoaded(LevelManager.Inst.GetLevel(14)));
    }
}
