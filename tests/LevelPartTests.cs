/*
 * Tests single level components on their own. Each test builds parts under Root's inactive canvas,
 * wires them with persistent calls the way a prefab stores them, then wakes the canvas with
 * SetActive(true). It drives taps, pointer moves and time through Player and counts Print output
 * with Said. Pointer coordinates use the same layout units as anchoredPosition, so a part built at
 * (-200, 0) is hit by TapAt(-200, 0). Cond and Q assemble Condition requirements. The last test
 * boots the game instead, to reach the real inventory.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RT = Condition.Requirement.Type;
using RC = Condition.Requirement.Condition;

/// <summary>Level parts built as a prefab holds them (under an inactive canvas, then woken), wired by persistent calls.</summary>
public class LevelPartTests : GameTest {

    /// <summary>
    /// The object is created with a RectTransform, so asking for RectTransform returns that one.
    /// Calling AddComponent for it a second time would not give a usable second transform.
    /// </summary>
    static T Part<T>(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100) where T : Component {
        var go = new GameObject(name, typeof(RectTransform));
        var r = (RectTransform)go.transform;
        r.SetParent(parent, false);
        r.anchoredPosition = new Vector2(x, y);
        r.sizeDelta = new Vector2(w, h);
        return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }

    /// <summary>A tappable Entity whose onClick calls target.method(arg).</summary>
    static GameObject Btn(Transform parent, float x, float y, Object target, string method, object arg = null) {
        // A 40×40 part, kept small so the button doesn't overlap the parts it drives. Buttons
        // placed along y -300 or -400 stay clear of those parts.
        var b = Part<Entity>(parent, "Btn" + method, x, y, 40, 40);
        b.onClick.AddPersistentCall(target, method, arg);
        return b.gameObject;
    }

    /// <summary>
    /// Presses and releases at a raw point, unlike Player.Tap, which aims at an object, so
    /// off-centre hits can be tested.
    /// </summary>
    static void TapAt(float x, float y) { Player.PointerDown(new Vector2(x, y)); Player.PointerUp(new Vector2(x, y)); }

    [Fact]
    public void Job25_Entity_ShowHideFadesTouchAndAnimations() {
        var c = Root();
        // Zero-sized, so its rect never catches a tap meant for another part.
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        var panel = Part<Entity>(c, "Panel", -200, 300);
        var cg = panel.gameObject.AddComponent<CanvasGroup>();
        var pic = Part<Entity>(c, "Pic");
        var move = pic.gameObject.AddComponent<DOTweenAnimation>();
        move.id = "move"; move.animationType = DOTweenAnimationType.LocalMove; move.endValueV3 = new Vector3(50, 0, 0);
        var spin = pic.gameObject.AddComponent<DOTweenAnimation>();
        spin.id = "spin"; spin.animationType = DOTweenAnimationType.LocalRotate; spin.endValueV3 = new Vector3(0, 0, 90);
        // With autoPlay off, the tweens start only when called by id. With autoKill off, they can
        // be restarted and replayed.
        foreach (var a in new[] { move, spin }) { a.duration = 0.2f; a.autoPlay = false; a.autoKill = false; }
        var trigger = Part<Entity>(c, "Trigger", 200, 300);
        // onTouch fades Pic's image, while onClick hides Panel and prints.
        trigger.onTouch.AddPersistentCall(pic, "FadeOut", 0.2f);
        trigger.onClick.AddPersistentCall(panel, "Hide", 0.2f);
        trigger.onClick.AddPersistentCall(say, "Print", "clicked");
        bool runtime = false;
        // A runtime listener, in contrast to the persistent calls. The test expects it not to run
        // when the faded Pic is tapped.
        pic.onClick.AddListener(_ => runtime = true);
        c.gameObject.SetActive(true);

        Player.Tap(trigger.gameObject);
        Player.Run(0.3f);
        Assert.Equal(1, Said("clicked"));
        Assert.False(panel.gameObject.activeSelf);
        // Hide fades the CanvasGroup to 0 and deactivates the panel but leaves the Image alpha at
        // 1. FadeOut drops the Image alpha to 0 but keeps Pic active.
        Assert.Equal(0, cg.alpha, 3);
        Assert.Equal(1, panel.image.color.a);
        Assert.True(pic.gameObject.activeSelf);
        Assert.Equal(0, pic.image.color.a, 3);
        Player.Tap(pic.gameObject);
        Assert.False(runtime);

        // ShowDelayed 0.3 keeps the panel hidden at 0.2 s. By 0.9 s it is shown with group alpha
        // 1, and FadeIn has restored Pic's alpha.
        Player.Tap(Btn(c, -250, -300, panel, "ShowDelayed", 0.3f));
        Player.Tap(Btn(c, -200, -300, pic, "FadeIn", 0.2f));
        Player.Run(0.2f);
        Assert.False(panel.gameObject.activeSelf);
        Player.Run(0.7f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(1, cg.alpha, 3);
        Assert.Equal(1, pic.image.color.a, 3);
        // HideDelayed 0.2 leaves the panel active at 0.5 s and hides it by 0.8 s.
        Player.Tap(Btn(c, -150, -300, panel, "HideDelayed", 0.2f));
        Player.Run(0.5f);
        Assert.True(panel.gameObject.activeSelf);
        Player.Run(0.3f);
        Assert.False(panel.gameObject.activeSelf);
        Player.Tap(Btn(c, -100, -300, panel, "Show", 0.1f));
        Player.Run(0.2f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(1, cg.alpha, 3);

        // SetAlpha and DisableImage act on the same Image: alpha 0.5 and disabled, then
        // EnableImage turns it back on.
        Player.Tap(Btn(c, -50, -300, pic, "SetAlpha", 0.5f));
        Player.Tap(Btn(c, 0, -300, pic, "DisableImage"));
        Assert.Equal(0.5f, pic.image.color.a);
        Assert.False(pic.image.enabled);
        Player.Tap(Btn(c, 50, -300, pic, "EnableImage"));
        Assert.True(pic.image.enabled);

        // DORestart starts the "move" tween by id. One frame later it is playing, and after 0.3 s
        // the 0.2 s tween has reached (50, 0).
        Player.Tap(Btn(c, 100, -300, pic, "DORestart", "move"));
        Player.Frame();
        Assert.True(pic.isCustomTweensPlaying());
        Player.Run(0.3f);
        Assert.False(pic.isCustomTweensPlaying());
        Assert.Equal(new Vector2(50, 0), pic.rect.anchoredPosition);
        // DOPlayRelative adds the 50 again from the current spot, giving (100, 0), and leaves the
        // "spin" tween untouched.
        Player.Tap(Btn(c, 150, -300, pic, "DOPlayRelative", "move"));
        Player.Run(0.3f);
        Assert.Equal(new Vector2(100, 0), pic.rect.anchoredPosition);
        Assert.Equal(0, pic.transform.localEulerAngles.z, 3);
        Player.Tap(Btn(c, 200, -300, pic, "DOUnpause", "spin"));
        Player.Run(0.3f);
        Assert.Equal(90, pic.transform.localEulerAngles.z, 2);
        // An id that matches no tween must not throw, which NoExceptions checks.
        Player.Tap(Btn(c, 250, -300, pic, "DOUnpause", "none"));
        NoExceptions();
    }

    [Fact]
    public void Job26_Element_EnablesOrdersMovesPositionsPlaysAndPrints() {
        var c = Root();
        var box = Part<RectTransform>(c, "Box", 0, 300);
        var a = Part<Element>(box, "A");
        var b = Part<Element>(box, "B");
        var mover = Part<Element>(c, "Mover", 0, 0, 10, 10);
        // Each frame, Tick calls MoveDeltaTime with "1,-2". After 0.5 s the expected offset (15,
        // -30) keeps that 1 to -2 ratio.
        Part<UpdateListener>(c, "Tick").onUpdate.AddPersistentCall(mover, "MoveDeltaTime", "1,-2");
        var mark = Part<RectTransform>(c, "Mark", 30, 40);
        mark.localScale = new Vector3(2, 2, 1);
        mark.localRotation = Quaternion.Euler(0, 0, 45);
        var val = Part<Value>(c, "Val");
        val.Vector2 = new Vector2(7, 8);
        var audio = a.gameObject.AddComponent<AudioSource>();
        audio.clip = new AudioClip("s", 1);
        var audio2 = b.gameObject.AddComponent<AudioSource>();
        audio2.clip = new AudioClip("s", 1);
        c.gameObject.SetActive(true);

        var p = mover.pos;
        Player.Run(0.5f);
        Assert.Equal(p + new Vector2(15, -30), mover.pos);
        // Disable, then two ToggleEnable calls and Enable. The object must end active whatever the
        // toggles left.
        Player.Tap(Btn(c, -250, -300, b, "Disable"));
        Assert.False(b.gameObject.activeSelf);
        Player.Tap(Btn(c, -200, -300, b, "ToggleEnable"));
        Assert.True(b.gameObject.activeSelf);
        Player.Tap(Btn(c, -150, -300, b, "ToggleEnable"));
        Player.Tap(Btn(c, -100, -300, b, "Enable"));
        Assert.True(b.gameObject.activeSelf);
        // With siblings A and B under Box, SetIndexAsFirst gives 0, SetIndexAsLast gives 1, and
        // SetIndex 0 gives 0 again.
        Player.Tap(Btn(c, -50, -300, b, "SetIndexAsFirst"));
        Assert.Equal(0, b.transform.GetSiblingIndex());
        Player.Tap(Btn(c, 0, -300, b, "SetIndexAsLast"));
        Assert.Equal(1, b.transform.GetSiblingIndex());
        Player.Tap(Btn(c, 50, -300, b, "SetIndex", 0));
        Assert.Equal(0, b.transform.GetSiblingIndex());
        // SetPosition accepts an "x,y" string, a RectTransform (copying its anchored position (30,
        // 40)) or a Value's Vector2 (7, 8).
        Player.Tap(Btn(c, 100, -300, a, "SetPosition", "3,4"));
        Assert.Equal(new Vector2(3, 4), a.pos);
        Player.Tap(Btn(c, 150, -300, a, "SetPosition", mark));
        Assert.Equal(new Vector2(30, 40), a.pos);
        Player.Tap(Btn(c, 200, -300, a, "SetPosition", val));
        Assert.Equal(new Vector2(7, 8), a.pos);
        // SetTransformValues copies position, the 45° z rotation and the scale 2 from Mark.
        Player.Tap(Btn(c, 250, -300, b, "SetTransformValues", mark));
        Assert.Equal(new Vector2(30, 40), b.pos);
        Assert.Equal(45, b.transform.localEulerAngles.z, 3);
        Assert.Equal(new Vector3(2, 2, 1), b.transform.localScale);
        // Both clips last 1 s. In Unity, PlayDelayed reports isPlaying at once, so audio2 is
        // already playing. A is over by 1.1 s, and B, started at 0.5 s, is over by 1.6 s.
        Player.Tap(Btn(c, -250, -400, a, "PlayAudio"));
        Player.Tap(Btn(c, -200, -400, b, "PlayAudioDelayed", 0.5f));
        Player.Tap(Btn(c, -150, -400, a, "Print", "hello"));
        Assert.True(audio.isPlaying);
        Assert.True(audio2.isPlaying);
        Player.Run(1.1f);
        Assert.False(audio.isPlaying);
        Assert.True(audio2.isPlaying);
        Player.Run(0.5f);
        Assert.False(audio2.isPlaying);
        Assert.Equal(1, Said("hello"));
        NoExceptions();
    }

    [Fact]
    public void Job27_Touchable_RefusesWhenOffAndKeepsToRegionOrCollider() {
        var c = Root();
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        var t = Part<Entity>(c, "T", -200, 0);
        t.onTouch.AddPersistentCall(say, "Print", "t");
        // The region is 20×20 at (30, 30) inside T at (-200, 0), covering x -180 to -160 and y 20
        // to 40 in canvas units. So (-200, 0) and (-185, 15) miss, while (-170, 30) hits.
        t.touchRegion = Part<RectTransform>(t.transform, "Region", 30, 30, 20, 20);
        var k = Part<Entity>(c, "K", 200, 0);
        k.onTouch.AddPersistentCall(say, "Print", "k");
        // With touchCollider on, only the circle of radius 20 counts. (240, 40) is inside K's
        // 100×100 rect but outside the circle, while (210, -10) is about 14 from the centre and
        // counts.
        k.touchCollider = true;
        k.gameObject.AddComponent<CircleCollider2D>().radius = 20;
        c.gameObject.SetActive(true);

        TapAt(-200, 0);
        TapAt(-185, 15);
        Assert.Equal(0, Said("t"));
        TapAt(-170, 30);
        Assert.Equal(1, Said("t"));
        // DisableTouch makes the same region tap do nothing. EnableTouch brings it back, raising
        // the count to 2.
        Player.Tap(Btn(c, 0, -300, t, "DisableTouch"));
        TapAt(-170, 30);
        Assert.Equal(1, Said("t"));
        Player.Tap(Btn(c, 50, -300, t, "EnableTouch"));
        TapAt(-170, 30);
        Assert.Equal(2, Said("t"));

        TapAt(240, 40);
        Assert.Equal(0, Said("k"));
        TapAt(210, -10);
        Assert.Equal(1, Said("k"));
        NoExceptions();
    }

    /// <summary>
    /// Adds one Condition holding the given requirements in order, which is the order that folding
    /// uses.
    /// </summary>
    static Condition Cond(GameObject go, params Condition.Requirement[] rs) {
        var cond = go.AddComponent<Condition>();
        cond.requirements = rs.ToList();
        return cond;
    }

    /// <summary>
    /// or picks the Or operator for this requirement and otherwise And. fromValue sets
    /// targetFromValue, so the compared object comes from a Value instead of t.
    /// </summary>
    static Condition.Requirement Q(Component t, RT type, RC c = RC.True, int i = 0, Vector2 v = default, RectTransform r = null,
        bool x = false, bool y = false, bool or = false, bool fromValue = false) =>
        new Condition.Requirement { target = t, type = type, condition = c, intValue = i, value = v, rectValue = r, checkX = x, checkY = y,
            @operator = or ? Condition.Requirement.Operator.Or : Condition.Requirement.Operator.And, targetFromValue = fromValue };

    [Fact]
    public void Job28_Condition_ChecksOnTapsAndEveryFrame() {
        var c = Root();
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        // A two-sprite switch whose click calls Next, so one tap moves it from sprite index 0 to
        // 1.
        ChangeSprite Switch(float x) {
            var s = Part<ChangeSprite>(c, "Sw" + x, x, 200);
            s.sprites = Enumerable.Range(0, 2).Select(i => new ChangeSprite.Entry { sprite = new Sprite("s" + i, 100, 100) }).ToList();
            s.gameObject.AddComponent<Entity>().onClick.AddPersistentCall(s, "Next");
            return s;
        }
        var sw1 = Switch(-150);
        var sw2 = Switch(150);
        var logic = Part<RectTransform>(c, "Logic").gameObject;
        // Both Conditions sit on the same Logic object. "both" needs the two switches at index 1,
        // and "one" needs only sw1.
        var both = Cond(logic, Q(sw1, RT.SpriteIndex, i: 1), Q(sw2, RT.SpriteIndex, i: 1));
        both.onAction.AddPersistentCall(say, "Print", "both");
        both.onElseAction.AddPersistentCall(say, "Print", "not");
        // The else branch of "one" has only a runtime listener, and the test expects it never to
        // run.
        var one = Cond(logic, Q(sw1, RT.SpriteIndex, i: 1));
        one.onAction.AddPersistentCall(say, "Print", "one");
        bool runtime = false;
        one.onElseAction.AddListener(_ => runtime = true);
        var watch = Part<RectTransform>(c, "Watch").gameObject;
        // The checker combines two Conditions, and the update listener evaluates it every frame,
        // enabling Lamp when all are true.
        var checker = watch.AddComponent<ConditionChecker>();
        checker.conditions = new System.Collections.Generic.List<ConditionBase> {
            Cond(watch, Q(sw1, RT.SpriteIndex, i: 1)), Cond(watch, Q(sw2, RT.SpriteIndex, i: 1)) };
        var lamp = Part<Element>(c, "Lamp", 0, -100);
        lamp.gameObject.SetActive(false);
        checker.onAction.AddPersistentCall(lamp, "Enable");
        watch.AddComponent<ConditionUpdateListener>().condition = checker;
        var until = Btn(c, -100, -300, both, "CheckAllUntilTrue");
        var all = Btn(c, 100, -300, both, "CheckAll");
        c.gameObject.SetActive(true);

        // With both switches at 0, CheckAllUntilTrue logs "not" for "both", and "one" is false
        // without a persistent else.
        Player.Tap(until);
        Assert.Equal((1, 0, 0), (Said("not"), Said("one"), Said("both")));
        Assert.False(runtime);
        // With sw1 at 1, "both" is still false ("not" 2) and "one" is true ("one" 1). Lamp stays
        // off because sw2 is still 0.
        Player.Tap(sw1.gameObject);
        Player.Tap(until);
        Player.Run(0.1f);
        Assert.Equal((2, 1, 0), (Said("not"), Said("one"), Said("both")));
        Assert.False(lamp.gameObject.activeSelf);
        Player.Tap(sw2.gameObject);
        // Now "both" is true, so checking stops there and "one" doesn't run again: the counts
        // become (2, 1, 1).
        Player.Tap(until);
        Assert.Equal((2, 1, 1), (Said("not"), Said("one"), Said("both")));
        // CheckAll evaluates every Condition on the object, so "both" and "one" each log once
        // more.
        Player.Tap(all);
        Assert.Equal((2, 2, 2), (Said("not"), Said("one"), Said("both")));
        // One frame lets the per-frame checker see both switches at 1 and enable Lamp.
        Player.Frame();
        Assert.True(lamp.gameObject.activeSelf);
        // With onlyWhenEnabled set and the component disabled, CheckAll skips "both", so only
        // "one" logs.
        both.onlyWhenEnabled = true;
        both.enabled = false;
        Player.Tap(all);
        Assert.Equal((2, 3, 2), (Said("not"), Said("one"), Said("both")));
        NoExceptions();
    }

    [Fact]
    public void Job29_Events_FireAllByIdAndDelayed() {
        var c = Root();
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        // Each Events prints its word on firing, after actionDelay if one is set.
        Events E(GameObject go, string id, string word, float delay = 0) {
            var e = go.AddComponent<Events>();
            e.id = id;
            e.actionDelay = delay;
            e.events.AddPersistentCall(say, "Print", word);
            return e;
        }
        var ev = Part<RectTransform>(c, "Ev").gameObject;
        // Three Events share Ev: "a", "b", and a second "b" delayed by 0.3 s.
        var a = E(ev, "a", "A");
        E(ev, "b", "B");
        var b2 = E(ev, "b", "B2", 0.3f);
        var one = E(Part<RectTransform>(c, "One").gameObject, "x", "X");
        var arr = Part<EventsArray>(c, "Arr");
        arr.eventsArray = new System.Collections.Generic.List<Events> { b2, a };
        c.gameObject.SetActive(true);

        // ActionAll fires every Events on the same object: A and B at once, and B2 after its 0.3 s
        // delay.
        Player.Tap(Btn(c, -250, -300, a, "ActionAll"));
        Assert.Equal((1, 1, 0), (Said("A"), Said("B"), Said("B2")));
        Player.Run(0.32f);
        Assert.Equal(1, Said("B2"));
        // ActionById "b" fires both Events with that id. B2 still waits out its delay.
        Player.Tap(Btn(c, -200, -300, b2, "ActionById", "b"));
        Player.Run(0.32f);
        Assert.Equal((1, 2, 1), (Said("A"), Said("B"), Said("B2")));
        // An id with no match ("y") fires nothing, and "x" fires X.
        Player.Tap(Btn(c, -150, -300, one, "ActionById", "y"));
        Assert.Equal(0, Said("X"));
        Player.Tap(Btn(c, -100, -300, one, "ActionById", "x"));
        Assert.Equal(1, Said("X"));
        // The array fires b2 and a. The test expects B2 immediately here, without its 0.3 s delay.
        Player.Tap(Btn(c, -50, -300, arr, "OnAction"));
        Assert.Equal((2, 2), (Said("A"), Said("B2")));
        // DelayedAction 0.2 fires nothing by 0.1 s, and by 0.22 s the array and One have each
        // fired once.
        Player.Tap(Btn(c, 0, -300, arr, "DelayedAction", 0.2f));
        Player.Tap(Btn(c, 50, -300, one, "DelayedAction", 0.2f));
        Player.Run(0.1f);
        Assert.Equal((2, 2, 1), (Said("A"), Said("B2"), Said("X")));
        Player.Run(0.12f);
        Assert.Equal((3, 3, 2), (Said("A"), Said("B2"), Said("X")));
        NoExceptions();
    }

    [Fact]
    public void Job30_Drag_BoundsThresholdRotateTargetAndSpring() {
        var c = Root();
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        var piece = Part<Entity>(c, "Piece", -200, 200);
        var drag = piece.gameObject.AddComponent<DragObject>();
        drag.useDragThreshold = true;
        // The 200×200 bounds centred on the piece's start clamp its centre to x -300 to -100 and y
        // 100 to 300.
        drag.bounds = Part<Objects.Bounds>(c, "Area", -200, 200, 200, 200);
        drag.onBeginDrag.AddPersistentCall(say, "Print", "begin");
        drag.onEndDrag.AddPersistentCall(say, "Print", "end");
        var wheel = Part<Entity>(c, "Wheel", 200, 200);
        wheel.gameObject.AddComponent<RotateDragObject>();
        var slot = Part<RectTransform>(c, "Slot", -200, -200);
        var fit = Part<Entity>(slot, "Fit", 200, 0);
        fit.gameObject.AddComponent<DragObject>();
        var target = fit.gameObject.AddComponent<DragToTarget>();
        target.distance = 10;
        target.doFade = 0.4f;
        target.doScale = new Vector2(1.5f, 1.5f);
        target.onAction.AddPersistentCall(say, "Print", "fit");
        var ball = Part<Image>(c, "Ball", 200, -200);
        ball.gameObject.AddComponent<Rigidbody2D>();
        var spring = ball.gameObject.AddComponent<DragRigidbody2D>();
        c.gameObject.SetActive(true);

        // A 5-unit move stays under the drag threshold: the piece doesn't move and "begin" isn't
        // logged.
        Player.PointerDown(new Vector2(-200, 200));
        Player.PointerMove(new Vector2(-195, 200));
        Assert.Equal(new Vector2(-200, 200), piece.pos);
        Assert.Equal(0, Said("begin"));
        // Past the threshold the piece follows the pointer and isn't touchable while dragged.
        Player.PointerMove(new Vector2(-150, 210));
        Assert.Equal(new Vector2(-150, 210), piece.pos);
        Assert.False(piece.touchable);
        // The pointer at (100, 400) is clamped by the bounds to (-100, 300).
        Player.PointerMove(new Vector2(100, 400));
        Assert.Equal(new Vector2(-100, 300), piece.pos);
        Player.PointerUp(new Vector2(100, 400));
        // Release logs "end" once and restores touch. With the threshold off, a plain tap starts
        // no drag.
        Assert.Equal((1, 1), (Said("begin"), Said("end")));
        Assert.True(piece.touchable);
        drag.useDragThreshold = false;
        Player.Tap(piece.gameObject);
        Assert.Equal((1, 1), (Said("begin"), Said("end")));

        // The pointer goes from 40 right of the wheel's centre to 40 above it, which turns the
        // wheel 90° about z.
        Player.PointerDown(new Vector2(240, 200));
        Player.PointerMove(new Vector2(241, 200));
        Player.PointerMove(new Vector2(200, 240));
        Player.PointerUp(new Vector2(200, 240));
        Assert.Equal(90, wheel.transform.localEulerAngles.z, 2);

        // Fit sits at (200, 0) inside Slot at (-200, -200), so it starts at (0, -200). A drop at
        // (-150, -200) is 50 from the slot origin, beyond distance 10, so nothing happens.
        Player.Drag(new Vector2(0, -200), new Vector2(-150, -200));
        Assert.Equal(0, Said("fit"));
        Assert.True(fit.touchable);
        // A drop at (-195, -205) is about 7 from the origin, within 10. Fit snaps to local zero,
        // logs "fit" and loses touch.
        Player.Drag(new Vector2(-150, -200), new Vector2(-195, -205));
        Assert.Equal(1, Said("fit"));
        Assert.Equal(Vector2.zero, fit.pos);
        Assert.False(fit.touchable);
        // Within 0.6 s the fade reaches alpha 0.4 and the scale reaches 1.5.
        Player.Run(0.6f);
        Assert.Equal(0.4f, fit.image.color.a, 3);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), fit.transform.localScale);

        // The component made a handle child. During a drag the handle moves to the canvas, and the
        // spring pulls the ball toward the pointer.
        var handle = ball.transform.GetChild(0);
        Assert.Same(spring.handle.transform, handle);
        Player.PointerDown(new Vector2(200, -200));
        Player.PointerMove(new Vector2(201, -200));
        Player.PointerMove(new Vector2(260, -140));
        Assert.Same(c, handle.parent);
        Player.Run(1.5f);
        // The canvas scale is 0.01, so world position times 100 gives canvas units. The ball must
        // be within 3 of (260, -140).
        Assert.True(((Vector2)ball.transform.position * 100 - new Vector2(260, -140)).magnitude < 3);
        // Release returns the handle to the ball at local zero and clears the joint's connected
        // body.
        Player.PointerUp(new Vector2(260, -140));
        Assert.Same(ball.transform, handle.parent);
        Assert.Equal(Vector3.zero, handle.localPosition);
        Assert.Null(handle.GetComponent<SpringJoint2D>().connectedBody);
        NoExceptions();
    }

    /// <summary>
    /// Each listener gets its own Say, but Said counts all log lines, so "ok", "err" and "+" add up
    /// across the listeners in one test.
    /// </summary>
    static PasswordListener Pass(Transform c, string password, PasswordListener.Mode mode = 0, bool checkEachTime = false) {
        var pw = Part<PasswordListener>(c, "Pass" + password);
        pw.password = password;
        pw.mode = mode;
        pw.checkEachTime = checkEachTime;
        var say = Part<Element>(c, "Say", 0, 0, 0, 0);
        pw.onSuccess.AddPersistentCall(say, "Print", "ok");
        pw.onError.AddPersistentCall(say, "Print", "err");
        pw.onAdding.AddPersistentCall(say, "Print", "+");
        return pw;
    }

    [Fact]
    public void Job31_PasswordListener_KeypadOpensOnTheRightCode() {
        var c = Root();
        var pw = Pass(c, "371");
        var door = Part<Element>(c, "Door", 0, 300);
        pw.onSuccess.AddPersistentCall(door, "Disable");
        var keys = "0123456789".Select((d, i) => Btn(c, -250 + i * 50, -300, pw, "Add", d.ToString())).ToArray();
        var seven = Part<Value>(c, "Seven");
        seven.String = "7";
        var valueKey = Btn(c, 0, -400, pw, "AddValue", seven);
        c.gameObject.SetActive(true);

        // "372": 3 and 7 log "+", and the 2 that fills the length logs "err". Nothing logs "ok",
        // so the door stays active.
        foreach (var d in new[] { 3, 7, 2 }) Player.Tap(keys[d]);
        Assert.Equal((2, 1, 0), (Said("+"), Said("err"), Said("ok")));
        Assert.True(door.gameObject.activeSelf);
        Player.Tap(keys[3]);
        // AddValue appends the Value's String "7", so 3, 7 (via Value), 1 completes "371": two
        // more "+" and one "ok" that disables the door.
        Player.Tap(valueKey);
        Player.Tap(keys[1]);
        Assert.Equal((4, 1, 1), (Said("+"), Said("err"), Said("ok")));
        Assert.False(door.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void PasswordListener_ModesCheckEachTimeSequenceAndCase() {
        var c = Root();
        var each = Pass(c, "123", 0, true);
        var seq = Pass(c, "112", PasswordListener.Mode.Sequence);
        var upper = Pass(c, "ab");
        c.gameObject.SetActive(true);
        void Enter(PasswordListener pw, string keys) { foreach (var k in keys) pw.Add(k.ToString()); }
        (int, int, int) Count() => (Said("+"), Said("err"), Said("ok"));

        // With checkEachTime, a wrong first key "9" logs "err" at once and no "+".
        Enter(each, "9");
        Assert.Equal((0, 1, 0), Count());
        // "129": 1 and 2 each log "+", and 9 logs "err", giving (2, 2, 0). Then "123" adds two "+"
        // and an "ok".
        Enter(each, "129");
        Assert.Equal((2, 2, 0), Count());
        Enter(each, "123");
        Assert.Equal((4, 2, 1), Count());
        // In Sequence mode "111" logs two "+", and the third 1 leaves CurPass at "11" with neither
        // "+" nor "err".
        Enter(seq, "111");
        Assert.Equal((6, 2, 1), Count());
        Assert.Equal("11", seq.CurPass);
        // Adding "2" to "11" completes "112" and logs "ok".
        Enter(seq, "2");
        Assert.Equal((6, 2, 2), Count());
        // "13": 1 logs "+" and 3 logs "err". Then "2" alone logs "err" and leaves CurPass empty.
        Enter(seq, "13");
        Assert.Equal((7, 3, 2), Count());
        Enter(seq, "2");
        Assert.Equal((7, 4, 2), Count());
        Assert.Equal("", seq.CurPass);
        // "AB" against password "ab" logs "+" then "ok", so case isn't compared.
        Enter(upper, "AB");
        Assert.Equal((8, 4, 3), Count());
        NoExceptions();
    }

    [Fact]
    public void Condition_RequirementTypesAndLeftToRightFolding() {
        // Boots and loads a level with three InventoryItems so the inventory requirements use the
        // game's real inventory.
        Boot();
        Resources.Register("Levels/Level_001", () => {
            // A null parent makes Level_001 a root object, returned to the loader as the prefab.
            var lv = Part<LevelController>(null, "Level_001", 0, 0, 650, 900);
            lv.levelId = 1;
            for (int i = 1; i <= 3; i++) Part<InventoryItem>(lv.transform, "Key" + i, -200 + i * 100, 0, 80, 80);
            return lv.gameObject;
        });
        Tap("CanvasGUI/MainMenuScene/PlayButton", 2);
        var keys = Enumerable.Range(1, 3).Select(i => GameObject.Find("Key" + i).GetComponent<InventoryItem>()).ToArray();
        // An active canvas, unlike Root, so every part below wakes as soon as it is made.
        var c = Canvas();
        var on = Part<RectTransform>(c, "On");
        var off = Part<RectTransform>(c, "Off");
        off.gameObject.SetActive(false);
        var mark = Part<RectTransform>(c, "Mark", 10, 20);
        mark.localScale = new Vector3(2, 3, 1);
        mark.localRotation = Quaternion.Euler(0, 0, 90);
        var val = Part<Value>(c, "Val");
        (val.Bool, val.Int, val.Rect, val.String, val.enabled) = (true, 5, mark, "s", false);
        var sprite = Part<ChangeSprite>(c, "Sprite");
        sprite.sprites = Enumerable.Range(0, 3).Select(i => new ChangeSprite.Entry()).ToList();
        sprite.SetSprite(2);
        var touch = Part<Entity>(c, "Touch");
        touch.touchable = false;
        var anim = Part<Entity>(c, "Anim");
        anim.gameObject.SetActive(false);
        var move = anim.gameObject.AddComponent<DOTweenAnimation>();
        (move.id, move.animationType, move.endValueV3, move.duration, move.autoPlay) = ("m", DOTweenAnimationType.LocalMove, Vector3.one, 0.2f, false);
        anim.gameObject.SetActive(true);
        // Each Condition is added while its object is inactive and then woken, as a prefab would
        // be.
        Condition New(params Condition.Requirement[] rs) {
            var go = Part<RectTransform>(c, "C").gameObject;
            go.SetActive(false);
            var cond = Cond(go, rs);
            go.SetActive(true);
            return cond;
        }
        bool Is(params Condition.Requirement[] rs) => New(rs).IsTrue();
        // T and F are fixed true and false requirements, used to test folding.
        Condition.Requirement T = Q(on, RT.ObjectActive), F = Q(off, RT.ObjectActive);

        Assert.True(Is(T) && !Is(F) && Is(Q(off, RT.ObjectActive, RC.False)));
        Assert.True(!Is(Q(val, RT.ScriptEnabled)) && Is(Q(sprite, RT.ScriptEnabled)));
        Assert.True(Is(Q(val, RT.ValueBool)) && !Is(Q(val, RT.ValueBool, RC.False)));
        Assert.True(Is(Q(val, RT.ValueInt, i: 5)) && !Is(Q(val, RT.ValueInt, RC.False, 5)));
        Assert.True(Is(Q(val, RT.ValueInt, RC.Greater, 4)) && !Is(Q(val, RT.ValueInt, RC.Less, 5)));
        Assert.False(Is(Q(val, RT.ValueString, RC.False)));
        Assert.True(Is(Q(val, RT.ValueRect, r: mark)) && !Is(Q(val, RT.ValueRect, RC.False, r: mark)));
        Assert.True(Is(Q(val, RT.Position, v: new Vector2(10, 20), x: true, y: true, fromValue: true)));
        // A Condition can be the target. Its result is compared like any boolean: true for New(T)
        // and false for New(F).
        Assert.True(Is(Q(New(T), RT.Condition)) && !Is(Q(New(T), RT.Condition, RC.False)) && Is(Q(New(F), RT.Condition, RC.False)));
        // Mark is at (10, 20). Greater against (5, 30) holds on x alone (10 > 5) but fails once y
        // is checked too (20 > 30 is false). Less on y holds (20 < 30).
        Assert.True(Is(Q(mark, RT.Position, RC.Greater, v: new Vector2(5, 30), x: true)));
        Assert.False(Is(Q(mark, RT.Position, RC.Greater, v: new Vector2(5, 30), x: true, y: true)));
        Assert.True(Is(Q(mark, RT.Position, RC.Less, v: new Vector2(5, 30), y: true)));
        // With a reference rect, Position compares against that rect's anchored position, here the
        // same (10, 20).
        Assert.True(Is(Q(mark, RT.Position, r: Part<RectTransform>(c, "Ref", 10, 20), x: true, y: true)));
        Assert.True(Is(Q(mark, RT.Position, RC.False)));
        Assert.True(Is(Q(mark, RT.Rotation, RC.Greater, v: new Vector2(0.7f, 0), x: true)));
        Assert.True(Is(Q(mark, RT.Scale, v: new Vector2(2, 3), x: true, y: true)));
        // A range of 0 to 15 holds for x 10 but not for y 20, so checking both axes is false and
        // its False form is true.
        Assert.True(Is(Q(mark, RT.PositionRange, v: new Vector2(0, 15), x: true)));
        Assert.False(Is(Q(mark, RT.PositionRange, v: new Vector2(0, 15), x: true, y: true)));
        Assert.True(Is(Q(mark, RT.PositionRange, RC.False, v: new Vector2(0, 15), x: true, y: true)));
        // Area is 40×60 at the origin, covering x -20 to 20 and y -30 to 30, so it contains (10,
        // 20). Far, at x 100, does not.
        Assert.True(Is(Q(mark, RT.PositionRange, r: Part<RectTransform>(c, "Area", 0, 0, 40, 60))));
        Assert.False(Is(Q(mark, RT.PositionRange, r: Part<RectTransform>(c, "Far", 100, 0, 40, 60))));
        Assert.True(Is(Q(touch, RT.Touchable, RC.False)) && !Is(Q(touch, RT.Touchable)));
        Assert.True(Is(Q(sprite, RT.SpriteIndex, i: 2)) && Is(Q(sprite, RT.SpriteIndex, RC.Greater, 1)) && !Is(Q(sprite, RT.SpriteIndex, RC.Less, 2)));
        Assert.False(Is(Q(anim, RT.AnimationPlaying)));
        // The tween counts as playing one frame after DORestart. After it has run through 0.3 s,
        // only the False form holds.
        anim.DORestart("m");
        Player.Frame();
        Assert.True(Is(Q(anim, RT.AnimationPlaying)));
        move.DOPlay();
        Player.Run(0.3f);
        Assert.True(Is(Q(anim, RT.AnimationPlaying, RC.False)));

        // After picking Key1, Contains holds for it but not Key2. Full and Active are false until
        // slot 1 is tapped.
        Player.Tap(keys[0].gameObject);
        Player.Run(1);
        Assert.True(Is(Q(keys[0], RT.InventoryContains)) && !Is(Q(keys[1], RT.InventoryContains)));
        Assert.False(Is(Q(keys[0], RT.InventoryIsFull)));
        Assert.False(Is(Q(keys[0], RT.InventoryActive)));
        Player.Tap(Find("CanvasGUI/GameScene/GameGUIPanel/Inventory/Slot1"));
        Assert.True(Is(Q(keys[0], RT.InventoryActive)) && !Is(Q(keys[1], RT.InventoryActive)));
        // Key2 and Key3 fill the three slots, so InventoryIsFull holds.
        Player.Tap(keys[1].gameObject);
        Player.Tap(keys[2].gameObject);
        Assert.True(Is(Q(keys[0], RT.InventoryIsFull)));

        // An empty requirement list counts as true.
        Assert.True(Is());
        Assert.False(Is(T, T, F));
        // The fold runs left to right: (T or F) and F is false. With And binding tighter, T or (F
        // and F) would be true.
        Assert.False(Is(T, Q(off, RT.ObjectActive, or: true), F));
        // (F and F) or T gives true.
        Assert.True(Is(F, F, Q(on, RT.ObjectActive, or: true)));
        // The first requirement's value starts the fold, so its Or has no effect: F and T gives
        // false.
        Assert.False(Is(Q(off, RT.ObjectActive, or: true), T));
        NoExceptions();
    }
}
