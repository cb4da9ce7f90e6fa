/*
 * Plays whole game scenarios through the booted scenes. Each test boots the game, often registers
 * a level 1 prefab built from helper-made parts, then taps GUI objects by path and asserts on
 * scene objects, inventory slots, sounds, the prefs file and collected log lines. PlayLevel chains
 * Boot, a Resources registration whose factory runs the test's build action, and a tap on the main
 * menu Play button. The build action therefore runs only when the game loads level 1 after that
 * tap. Paths are built from the Lv, Gp and Dp prefixes, and Shown checks activeSelf so hidden
 * objects can be asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest {
    /// <summary>
    /// Lv is the stage node under which the loaded Level_001 root appears, so a part built in
    /// PlayLevel is reached as Lv + "Level_001/Name". Gp is the in-game GUI panel and Dp the dialog
    /// panel.
    /// </summary>
    const string Lv = "CanvasGUI/GameScene/PanelLevels/Level_001/Stage_01/", Gp = "CanvasGUI/GameScene/GameGUIPanel/", Dp = "CanvasGUI/DialogPanel/";

    /// <summary>
    /// Builds a child RectTransform placed by anchoredPosition, sized w×h, with an Image whose
    /// sprite has the same size so taps and raycasts at its screen point hit it. SetParent with
    /// worldPositionStays false keeps these local values rather than compensating for the parent.
    /// </summary>
    static GameObject Part(Transform parent, string name, float x, float y, float w = 100, float h = 100) {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        var r = (RectTransform)go.transform;
        r.anchoredPosition = new Vector2(x, y);
        r.sizeDelta = new Vector2(w, h);
        go.AddComponent<Image>().sprite = new Sprite(name, w, h);
        return go;
    }

    /// <summary>
    /// Same layout as the untyped Part, with component T added on top of the Image, for example an
    /// InventoryItem or EntityListener.
    /// </summary>
    static T Part<T>(Transform parent, string name, float x, float y, float w = 100, float h = 100) where T : Component =>
        Part(parent, name, x, y, w, h).AddComponent<T>();

    /// <summary>Boots, puts the parts built by the action into level 1 and plays it.</summary>
    void PlayLevel(Action<LevelController> build) {
        // Boot must come first so the Play button exists when the tap at the end runs.
        Boot();
        // The factory runs when the game loads this resource, so build receives a fresh
        // LevelController with levelId 1 on a 650×900 root.
        Resources.Register("Levels/Level_001", () => {
            var root = new GameObject("Level_001", typeof(RectTransform));
            ((RectTransform)root.transform).sizeDelta = new Vector2(650, 900);
            var level = root.AddComponent<LevelController>();
            level.levelId = 1;
            build(level);
            return root;
        });
        // Waiting 2 seconds after Play lets the level load and show before the test continues.
        Tap("CanvasGUI/MainMenuScene/PlayButton", 2);
    }

    static Inventory Inv => GameManager.Inst.Inventory;
    /// <summary>
    /// First throws if no SFXManager source has a clip with this name, which fails the test instead
    /// of returning null.
    /// </summary>
    static AudioSource Sfx(string clip) => GameObject.Find("SFXManager").GetComponents<AudioSource>().First(a => a.clip && a.clip.name == clip);
    /// <summary>
    /// Looks up the parent path, then the last segment with Transform.Find, which in Unity also
    /// returns inactive children, so a hidden object gives false.
    /// </summary>
    static bool Shown(string path) { int i = path.LastIndexOf('/'); return Find(path[..i]).transform.Find(path[(i + 1)..]).gameObject.activeSelf; }

    [Fact]
    public void Job14_InventoryPicksUpActivatesDragsAndResets() {
        PlayLevel(level => {
            var t = level.transform;
            // The Lock listener below targets this Key, so dragging Key's slot onto Lock later
            // fulfils it.
            var key = Part<InventoryItem>(t, "Key", -250, 300);
            var box = Part<InventoryItem>(t, "Box", -100, 300, 200, 100);
            Part(box.transform, "Lid", 0, 0, 50, 50);
            Part<InventoryItem>(t, "Coin", 100, 300);
            Part<InventoryItem>(t, "Gem", 250, 300);
            // removeFromInventory empties the slot on success, and the persistent SetActive(false)
            // hides Lock itself.
            var target = Part<EntityListener>(t, "Lock", -250, -300);
            target.targetEntity = key;
            target.targetEntityArray = new List<Entity>();
            target.removeFromInventory = true;
            target.onAction.AddPersistentCall(target.gameObject, "SetActive", false);
        });
        // The expected result of a pickup is that the scene Key is hidden and the inventoryPickup
        // sound is playing.
        Tap(Lv + "Level_001/Key", 0.1f);
        Assert.False(Shown(Lv + "Level_001/Key"));
        Assert.True(Sfx("inventoryPickup").isPlaying);
        Tap(Lv + "Level_001/Box");
        Tap(Lv + "Level_001/Coin", 1);
        // Slots fill in pickup order and hold exactly three items, so the list compares equal only
        // with three names.
        Assert.Equal(new[] { "Key", "Box", "Coin" }, Inv.slots.Select(s => s.Item.name));
        // The inventory is full now, and the test expects Gem's pickup flag to remain set.
        Tap(Lv + "Level_001/Gem", 0.1f);
        Assert.True(Find(Lv + "Level_001/Gem").GetComponent<InventoryItem>().pickup);
        // The slot shows a clone of Box that keeps its child Lid, and the clone's InventoryItem is
        // disabled so it can't be picked up again.
        Assert.True(Find(Gp + "Inventory/Slot2/Container/Item/Box(Clone)/Lid"));
        Assert.False(Find(Gp + "Inventory/Slot2/Container/Item/Box(Clone)").GetComponent<InventoryItem>().enabled);
        // Tapping a slot turns on its CoverActive. Tapping another slot moves the cover there, and
        // tapping the active slot again clears it.
        Tap(Gp + "Inventory/Slot1", 0.1f);
        Assert.True(Shown(Gp + "Inventory/Slot1/CoverActive"));
        Tap(Gp + "Inventory/Slot2", 0.1f);
        Assert.False(Shown(Gp + "Inventory/Slot1/CoverActive"));
        Assert.True(Shown(Gp + "Inventory/Slot2/CoverActive"));
        Tap(Gp + "Inventory/Slot2", 0.1f);
        Assert.False(Shown(Gp + "Inventory/Slot2/CoverActive"));
        // Dragging slot 1 (Key) onto Lock fires the listener: Lock hides and slot 1 becomes empty.
        Player.Drag(Player.ScreenPoint(Find(Gp + "Inventory/Slot1")), Player.ScreenPoint(Find(Lv + "Level_001/Lock")));
        Assert.False(Shown(Lv + "Level_001/Lock"));
        Assert.Null(Inv.slots[0].Item);
        // Finishing the level and pressing Next should show level "0 2" with every slot free and
        // no leftover child in slot 2's item holder.
        Tap(Lv + "ExitTrigger", 1.5f);
        Tap("CanvasGUI/GameScene/PanelLevels/Level_001/ExitObject/Exit/NextButton", 2);
        Assert.Equal("0 2", Text(Gp + "GameMenu/LevelNumber"));
        Assert.All(Inv.slots, s => Assert.True(s.IsFree));
        Assert.Equal(0, Inv.slots[1].slotItemTransform.childCount);
        NoExceptions();
    }

    [Fact]
    public void Job15_InventoryTargetsTakeTheActiveOrDroppedItem() {
        PlayLevel(level => {
            var t = level.transform;
            var key = Part<InventoryItem>(t, "Key", -250, 300);
            var coin = Part<InventoryItem>(t, "Coin", -100, 300);
            var gem = Part<InventoryItem>(t, "Gem", 100, 300);
            // Gem's pickup hands the gem to the level's ExitSetKey, so dropping slot 3 (Gem) on
            // ExitTrigger completes the level at the end.
            gem.onPickup.AddPersistentCall(level, "ExitSetKey", gem);
            var door = Part<EntityListener>(t, "Door", -250, -300);
            door.targetEntity = key;
            // A null entry in the target list must be tolerated: dragging Stick onto Door and Gate
            // later still counts only one "door opened".
            door.targetEntityArray = new List<Entity> { null };
            door.removeFromInventory = true;
            Part<DragObject>(t, "Stick", 250, 300);
            Part<DeprecEntityListener>(t, "Gate", 250, -300).targetEntityArray = new List<Entity> { null };
            // The Element added here only gives the Print calls a target. Key's onAction and
            // door's onAction log the two lines whose order is asserted.
            key.onAction.AddPersistentCall(door.gameObject.AddComponent<Element>(), "Print", "key used");
            door.onAction.AddPersistentCall(door.GetComponent<Element>(), "Print", "door opened");
            var chest = Part<EntityListener>(t, "Chest", 100, -300);
            // With onPointerClick set, the chest reacts to a click while the listed Coin is
            // active, and its onAction hides the chest.
            chest.onPointerClick = true;
            chest.targetEntityArray = new List<Entity> { coin };
            chest.onAction.AddPersistentCall(chest.gameObject, "SetActive", false);
        });
        // Picking Key, Coin and Gem in that order fills slots 1 to 3.
        foreach (var item in new[] { "Key", "Coin", "Gem" }) Tap(Lv + "Level_001/" + item);
        Player.Run(1);
        // Selecting slot 1 and then tapping Door uses the active Key. The expected order is "key
        // used" then "door opened", slot 1 empty and buttonClick2 playing.
        Tap(Gp + "Inventory/Slot1");
        Tap(Lv + "Level_001/Door");
        Assert.Equal(new[] { "Log: key used", "Log: door opened" }, log.Where(l => l.StartsWith("Log: key") || l.StartsWith("Log: door")));
        Assert.Null(Inv.slots[0].Item);
        Assert.True(Sfx("buttonClick2").isPlaying);
        // This press comes before Coin is selected. The next press, with slot 2 active, must leave
        // the chest shown until PointerUp, so the action fires on release.
        Player.PointerDown(Player.ScreenPoint(Find(Lv + "Level_001/Chest")));
        Tap(Gp + "Inventory/Slot2");
        Player.PointerDown(Player.ScreenPoint(Find(Lv + "Level_001/Chest")));
        Assert.True(Shown(Lv + "Level_001/Chest"));
        Player.PointerUp(Player.ScreenPoint(Find(Lv + "Level_001/Chest")));
        Assert.False(Shown(Lv + "Level_001/Chest"));
        // Door used removeFromInventory but Chest does not, so Coin stays in slot 2.
        Assert.Equal("Coin", Inv.slots[1].Item.name);
        // Stick is a plain DragObject and not any listener's target, so dropping it on Door or
        // Gate must not fire either one again.
        foreach (var target in new[] { "Door", "Gate" })
            Player.Drag(Player.ScreenPoint(Find(Lv + "Level_001/Stick")), Player.ScreenPoint(Find(Lv + "Level_001/" + target)));
        Assert.Equal(1, Said("door opened"));
        // Dropping Gem, the exit key set on pickup, on the ExitTrigger completes level 1.
        Player.Drag(Player.ScreenPoint(Find(Gp + "Inventory/Slot3")), Player.ScreenPoint(Find(Lv + "ExitTrigger")));
        Assert.Equal(State.Completed, LevelManager.Inst.GetLevel(1).state);
        NoExceptions();
    }

    /// <summary>
    /// Each name is a child button of the on-screen keyboard and gets the default short wait after
    /// the tap.
    /// </summary>
    void Keys(params string[] keys) { foreach (var k in keys) Tap(Gp + "Keyboard/" + k); }

    /// <summary>
    /// A keypad level: tapping Safe opens the keyboard, and the code "123" runs the level's
    /// ExitOpen on success.
    /// </summary>
    void PlayKeypadLevel() => PlayLevel(level => {
        var safe = Part<KeyboardButton>(level.transform, "Safe", -250, 300);
        safe.password = "123";
        safe.onSuccess.AddPersistentCall(level, "ExitOpen");
    });

    [Fact]
    public void Job16_KeypadOpensFromTheIconAndTheRightCodeSolvesIt() {
        PlayKeypadLevel();
        // The 0.6 s wait lets the keyboard finish showing before keys are pressed.
        Tap(Lv + "Level_001/Safe", 0.6f);
        // "1", "5", Backspace, "2" leaves "12" on the dial, because Backspace removes the 5.
        Keys("Key1", "Key5", "Backspace", "Key2");
        Assert.Equal("12", Text(Gp + "Keyboard/Dial"));
        Keys("Key3");
        // 0.2 s after the right code the dial has changed from white, but the level isn't
        // completed yet. Success lands only after the further second, when the keyboard has
        // hidden.
        Player.Run(0.2f);
        Assert.NotEqual(Color.white, Find(Gp + "Keyboard/Dial").GetComponent<Text>().color);
        Assert.NotEqual(State.Completed, LevelManager.Inst.GetLevel(1).state);
        Player.Run(1);
        Assert.False(Shown(Gp + "Keyboard"));
        Assert.Equal(State.Completed, LevelManager.Inst.GetLevel(1).state);
        // After success a raycast at the Safe's point no longer returns the Safe.
        Assert.NotEqual(Find(Lv + "Level_001/Safe"), Player.Raycast(Player.ScreenPoint(Find(Lv + "Level_001/Safe"))));
        NoExceptions();
    }

    /// <summary>Keyboard: a wrong code blinks, locks and clears; Hide closes without success; a level change hides it.</summary>
    [Fact]
    public void KeyboardErrorAndForcedHide() {
        // Seeds the prefs file with a Level_002 entry before boot. The help skip at the end is
        // expected to land on level 2.
        File.WriteAllText(prefs, "Level_002=2");
        PlayKeypadLevel();
        Tap(Lv + "Level_001/Safe", 0.6f);
        // The wrong third digit triggers the error with "124" on the dial, and Key7 pressed during
        // the error is not added. After 0.4 s the dial clears to "_".
        Keys("Key1", "Key2", "Key4", "Key7");
        Assert.Equal("124", Text(Gp + "Keyboard/Dial"));
        Assert.Contains(Find(Gp + "Keyboard").GetComponents<AudioSource>(), a => a.clip.name == "error" && a.isPlaying);
        Player.Run(0.4f);
        Assert.Equal("_", Text(Gp + "Keyboard/Dial"));
        // Hide closes the keyboard within 0.6 s without running onSuccess.
        Keys("Hide");
        Player.Run(0.6f);
        Assert.False(Shown(Gp + "Keyboard"));
        // The restart below must hide an open keyboard and replace the level object: the old
        // reference compares as destroyed while a new Level_001 is found.
        var old = Find(Lv + "Level_001");
        Tap(Lv + "Level_001/Safe", 0.6f);
        Tap(Gp + "MenuButton", 0.5f);
        Tap(Gp + "GameMenu/RestartButton", 1.5f);
        Assert.False(Shown(Gp + "Keyboard"));
        Assert.True(!old && Find(Lv + "Level_001"));
        Tap(Lv + "Level_001/Safe", 0.6f);
        Tap(Gp + "MenuButton", 0.5f);
        // Going home must also hide the keyboard, checked on the component reference because the
        // GUI path may be inactive.
        Tap(Gp + "GameMenu/HomeButton", 1);
        Assert.False(GameManager.Inst.gui.gameGuiPanel.keyboard.gameObject.activeSelf);
        Tap("CanvasGUI/LevelsScene/Level1", 2);
        Tap(Lv + "Level_001/Safe", 0.6f);
        // Skipping through the help panel moves to level 2, closes the keyboard and leaves level 1
        // not completed.
        Tap(Gp + "HelpButton");
        Tap(Gp + "HelpPanel/SkipButton", 2);
        Assert.Equal("0 2", Text(Gp + "GameMenu/LevelNumber"));
        Assert.False(Shown(Gp + "Keyboard"));
        Assert.NotEqual(State.Completed, LevelManager.Inst.GetLevel(1).state);
        NoExceptions();
    }

    /// <summary>Inventory rules: a single-pickup item takes one slot even when picked again, a multiple-pickup one
    /// fills slots, touch goes off on pickup when asked, and a full inventory leaves the item as it was.</summary>
    [Fact]
    public void InventoryPickupAndFullRules() {
        PlayLevel(level => {
            var t = level.transform;
            var gem = Part<InventoryItem>(t, "Gem", -250, 300);
            // Gem stays in the scene after pickup but loses touch, and the Shelf's click calls
            // Pickup on it again.
            gem.removeOnPickup = false;
            gem.disableTouchOnPickup = true;
            Part<Entity>(t, "Shelf", -250, 150).onClick.AddPersistentCall(gem, "Pickup");
            var coin = Part<InventoryItem>(t, "Coin", -100, 300);
            coin.removeOnPickup = false;
            coin.multiplePickup = true;
            var ring = Part<InventoryItem>(t, "Ring", 100, 300);
            ring.onPickup.AddPersistentCall(ring, "Print", "ring picked");
        });
        var gem = Find(Lv + "Level_001/Gem");
        Tap(Lv + "Level_001/Gem", 1);
        // With touch off, a raycast at Gem's point no longer returns Gem.
        Assert.NotEqual(gem, Player.Raycast(Player.ScreenPoint(gem)));
        Tap(Lv + "Level_001/Coin", 1);
        // Picking Gem again through the Shelf adds no second slot, so the third slot stays null.
        Tap(Lv + "Level_001/Shelf", 1);
        Assert.Equal(new[] { "Gem", "Coin", null }, Inv.slots.Select(s => s.Item?.name));
        // Coin has multiplePickup, so a second tap fills the last free slot with another Coin.
        Tap(Lv + "Level_001/Coin", 1);
        Assert.Equal(new[] { "Gem", "Coin", "Coin" }, Inv.slots.Select(s => s.Item?.name));
        // With all three slots full, Ring keeps its pickup flag and its onPickup never logs "ring
        // picked".
        Tap(Lv + "Level_001/Ring", 1);
        Assert.True(Find(Lv + "Level_001/Ring").GetComponent<InventoryItem>().pickup);
        Assert.DoesNotContain("Log: ring picked", log);
    }

    const string Cd = Dp + "CustomDialog/";

    [Fact]
    public void Job13_CustomDialogTypesTextAndRunsButtonEventsAfterHide() {
        Boot();
        var calls = new List<string>();
        // The YES callback records whether CustomDialog is still shown when it runs.
        var dialog = DialogManager.Inst.ShowDialog("HEADER", "DESCRIPTION", "YES", () => calls.Add("yes " + Shown(Dp + "CustomDialog")), "NO", () => calls.Add("no"));
        Player.Run(0.1f);
        // At 0.1 s the header is partly typed, 1 to 5 of the 6 letters of "HEADER". By 0.4 s every
        // text is complete.
        Assert.InRange(Text(Cd + "Header").Length, 1, 5);
        Player.Run(0.3f);
        Assert.Equal(new[] { "HEADER", "DESCRIPTION", "YES", "NO" }, new[] { "Header", "Description", "Button1/Text", "Button2/Text" }.Select(p => Text(Cd + p)));
        Tap(Cd + "Button1");
        // "yes False" means the button callback ran after the dialog had hidden, and NO never ran.
        Assert.Equal(new[] { "yes False" }, calls);
        // A one-text dialog shows a single "OK" button centred at x 0, hides Button2, and
        // enableMoreGamesGroup shows the more-games group.
        DialogManager.Inst.ShowDialog("ONE").enableMoreGamesGroup();
        Player.Run(0.3f);
        Assert.False(Shown(Cd + "Button2"));
        Assert.Equal(0, Find(Cd + "Button1").transform.localPosition.x);
        Assert.Equal("OK", Text(Cd + "Button1/Text"));
        Assert.True(Shown(Cd + "MoreGamesGroup"));
        Tap(Cd + "Button1");
        // The first dialog reports not showed, and the one-button OK added no call, so calls keeps
        // only the yes entry.
        Assert.False(dialog.IsShowed());
        Assert.Single(calls);
    }

    /// <summary>CustomDialog.Clear: two buttons OK/CANCEL, more-games hidden, only the default Hide handler left.</summary>
    [Fact]
    public void CustomDialogDefaultsAfterClear() {
        Boot();
        var calls = 0;
        // Three dialogs are shown in a row. The last one, with header, description and one
        // callback, must show the defaults with nothing left over from the earlier two.
        DialogManager.Inst.ShowDialog("A", "B", "X", () => calls++, "Y", () => calls++);
        DialogManager.Inst.ShowDialog("ONE", "ONLY").enableMoreGamesGroup();
        DialogManager.Inst.ShowDialog("H", "D", () => calls += 10);
        Player.Run(0.3f);
        Assert.True(Shown(Cd + "Button2"));
        // In the two-button layout, Button1 sits at x -120.
        Assert.Equal(-120, Find(Cd + "Button1").transform.localPosition.x);
        Assert.Equal(new[] { "OK", "CANCEL" }, new[] { Text(Cd + "Button1/Text"), Text(Cd + "Button2/Text") });
        Assert.False(Shown(Cd + "MoreGamesGroup"));
        // CANCEL only hides: none of the callbacks passed so far runs, so calls stays 0.
        Tap(Cd + "Button2");
        Assert.False(Shown(Dp + "CustomDialog"));
        Assert.Equal(0, calls);
        DialogManager.Inst.ShowDialog("H", "D", () => calls += 10);
        // OK runs the callback given with this dialog, adding 10.
        Tap(Cd + "Button1");
        Assert.Equal(10, calls);
    }

    [Fact]
    public void Job17_ProgressSurvivesARestartOfThePlayer() {
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 2);
        // Completes level 1 and presses Next, then boots again on the same prefs file to check
        // what was saved.
        Tap(Lv + "ExitTrigger", 1.5f);
        Tap("CanvasGUI/GameScene/PanelLevels/Level_001/ExitObject/Exit/NextButton", 2);
        Boot();
        // Level 1's state is stored as its integer State value on a "Level_001=" line.
        Assert.Contains("Level_001=" + (int)State.Completed, File.ReadAllLines(prefs));
        Tap("CanvasGUI/MainMenuScene/LevelsButton", 1);
        Tap("CanvasGUI/StagesScene/Scroll/Stage1", 1);
        // After the restart, level 1 shows completed, 2 available and 3 locked.
        Assert.Equal(new[] { "LevelCompleted", "LevelAvailable", "LevelLocked" },
            new[] { 1, 2, 3 }.Select(i => Find("CanvasGUI/LevelsScene/Level" + i + "/Image").GetComponent<Image>().sprite.name));
    }

    /// <summary>
    /// Presses Escape and then lets the given time pass so the response can run.
    /// </summary>
    static void Back(float wait = 0.1f) { Input.Press(KeyCode.Escape); Player.Run(wait); }

    [Fact]
    public void Job18_BackKeyOpensAndClosesAndIsIgnoredWhileLoading() {
        Boot();
        // In the main menu, Escape opens the exit dialog with a guiClick, and a second Escape
        // closes it.
        Back();
        Assert.True(Shown(Dp + "ExitDialog"));
        Assert.True(Sfx("guiClick").isPlaying);
        Back();
        Assert.False(Shown(Dp + "ExitDialog"));
        Player.Run(0.5f);
        // Escape 0.02 s into loading after Play must do nothing: no click sound, and no exit
        // dialog once loading ends.
        Tap("CanvasGUI/MainMenuScene/PlayButton", 0);
        Back(0.02f);
        Assert.False(Sfx("guiClick").isPlaying);
        Player.Run(2);
        Assert.False(Shown(Dp + "ExitDialog"));
        // In the game scene, Escape opens the game menu.
        Back(0.5f);
        Assert.True(GameManager.Inst.gui.gameGuiPanel.gameMenu.IsShowed);
    }

    /// <summary>SceneManager: Escape closes settings, exit, custom, rate-us, help in that order, then reaches the
    /// scene; two show callbacks run OnShowed once; a hide callback from another scene is ignored, two hides destroy once.</summary>
    [Fact]
    public void SceneManagerBackOrderAndShowHideGuards() {
        PlayLevel(level => {
            var marker = Part<Element>(level.transform, "Marker", -250, 300);
            // onLevelShow is private, so reflection reads it to add a Print call that shows how
            // many times the level's show fires.
            var show = (UnityEngine.EventSystems.EventTrigger.TriggerEvent)typeof(LevelController)
                .GetField("onLevelShow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(level);
            show.AddPersistentCall(marker, "Print", "level shown");
        });
        Assert.Single(log, "Log: level shown");
        Tap(Gp + "HelpButton");
        DialogManager.Inst.ShowRateUsDialog();
        DialogManager.Inst.ShowDialog("X");
        DialogManager.Inst.ShowExitDialog();
        DialogManager.Inst.ShowSettingsDialog();
        // Opening order was help, rate-us, custom, exit, settings, so this list is in expected
        // closing order.
        string[] open = { Dp + "SettingsDialog", Dp + "ExitDialog", Dp + "CustomDialog", Dp + "RateUsDialog", Gp + "HelpPanel" };
        for (int i = 0; i < open.Length; i++) {
            Back();
            // After press i, entries 0 to i are hidden and later ones still shown. For i 0 only
            // SettingsDialog is hidden.
            Assert.Equal(open.Select((p, j) => j > i), open.Select(Shown));
        }
        // With all dialogs closed, this Escape opens the game menu, whose Home button is tapped
        // next.
        Back(0.5f);
        Tap(Gp + "GameMenu/HomeButton", 0.1f);
        // A hide notice sent directly to the levels scene while the game scene is still hiding
        // must not destroy Level_001 early. After 1 s the scene is hidden and no level is current.
        GameManager.Inst.gui.levels.OnSceneHided();
        Assert.True(Find("CanvasGUI/GameScene/PanelLevels/Level_001"));
        Player.Run(1);
        Assert.False(Shown("CanvasGUI/GameScene"));
        Assert.Null(LevelManager.Inst.CurLevel);
        NoExceptions();
    }

    [Fact]
    public void Job19_MusicFadesAndTheStageBackgroundSwitchesPulsesAndResumes() {
        // A continue_level entry of 10 makes Play resume at level 10, which is why the Level_010
        // paths are used below.
        File.WriteAllText(prefs, "continue_level=10");
        Boot();
        var sources = GameObject.Find("SFXManager").GetComponents<AudioSource>();
        // By index, the first SFXManager source is the menu music and the second the stage
        // background.
        AudioSource music = sources[0], stage = sources[1];
        Assert.True(music.isPlaying);
        Assert.Equal(0.3f, music.volume, 3);
        Tap("CanvasGUI/MainMenuScene/PlayButton", 2);
        Assert.False(music.isPlaying);
        // Play stops the menu music and starts the stage background at full volume.
        Assert.Equal(("Stage_01_bg", true, 1f), (stage.clip.name, stage.isPlaying, stage.volume));
        Tap(Gp + "MenuButton", 0.5f);
        Tap(Gp + "GameMenu/RestartButton", 0.3f);
        // A restart dips the stage volume into 0.3 to 0.6 and restores 1 within another 0.5 s.
        Assert.InRange(stage.volume, 0.3f, 0.6f);
        Player.Run(0.5f);
        Assert.Equal(1f, stage.volume);
        // Finishing level 10 and pressing Next switches the background clip to Stage_02_bg.
        Tap("CanvasGUI/GameScene/PanelLevels/Level_010/Stage_01/ExitTrigger", 1.5f);
        Tap("CanvasGUI/GameScene/PanelLevels/Level_010/ExitObject/Exit/NextButton", 2);
        Assert.Equal(("Stage_02_bg", true, 1f), (stage.clip.name, stage.isPlaying, stage.volume));
        Tap(Gp + "MenuButton", 0.5f);
        Tap(Gp + "GameMenu/HomeButton", 1);
        // Going home stops the stage background and brings menu music back at 0.3. Entering a
        // level again resumes Stage_02_bg.
        Assert.False(stage.isPlaying);
        Assert.Equal((true, 0.3f), (music.isPlaying, music.volume));
        Tap("CanvasGUI/LevelsScene/Level1", 2);
        Assert.Equal(("Stage_02_bg", true, 1f), (stage.clip.name, stage.isPlaying, stage.volume));
    }

    [Fact]
    public void Job20_LogGoesToConsoleDebugPanelAndAnalytics() {
        // Debug is set before Boot so the debug panel and its log text exist.
        Config.Debug = true;
        Boot();
        Log.log("plain {0}", 1);
        Log.tag("Tag", "tagged");
        Log.warning("careful");
        Log.error("broken");
        Log.exception(new InvalidOperationException("thrown"));
        // Each Log call writes one console line in call order. An error also produces an analytics
        // line tagged Flurry, naming the scene, ahead of its "Error:" line.
        Assert.Equal(new[] { "Log: plain 1", "Log: [Tag] tagged", "Warning: careful",
            "Log: [Flurry] LogError: Error[MainMenuScene | ]: broken ()", "Error: broken" }, log.SkipWhile(l => l != "Log: plain 1").Take(5));
        Assert.Contains("Exception: InvalidOperationException: thrown", log);
        var text = GameManager.Inst.gui.debugPanel.logText;
        // The panel line starts with a time stamp and the tag, then the message after the closing
        // size tag.
        Assert.Matches(@"\d+\.\d\d\.\d\d\d \[Tag\] </size>tagged", text.text);
        for (int i = 0; i < 400; i++) Log.log("line " + i);
        Assert.InRange(text.text.Length, 7800, 8400);
        Assert.Contains("line 399", text.text);
        Assert.DoesNotContain("line 100\n", text.text);
    }

    [Fact]
    public void Job21_DebugPanelShowsFpsAndTogglesTheLog() {
        Config.Debug = true;
        Boot();
        // The counter is expected to read "50 fps" right after boot, and ToggleLog shows and then
        // hides the log panel.
        Assert.Equal("50 fps", Text("CanvasGUI/DebugPanel/FPSCounter"));
        Tap("CanvasGUI/DebugPanel/ToggleLog");
        Assert.True(Shown("CanvasGUI/DebugPanel/LogPanel"));
        Tap("CanvasGUI/DebugPanel/ToggleLog");
        Assert.False(Shown("CanvasGUI/DebugPanel/LogPanel"));
    }

    [Fact]
    public void Job22_ImageMaterialGoesToListedAndLevelImages() {
        // An inactive part is included to show that the material also reaches hidden images.
        PlayLevel(level => Part(level.transform, "Hidden", -250, 300).SetActive(false));
        var material = GameManager.Inst.imageMaterialHack.targetMaterial;
        Assert.Same(material, Find("CanvasGUI/Background").GetComponent<Image>().material);
        // Images outside the listed set, such as BottomPanel, keep no material.
        Assert.Null(Find("CanvasGUI/GameScene/BottomPanel").GetComponent<Image>().material);
        // The true argument makes GetComponentsInChildren include inactive Hidden, so every level
        // image, plus NextButton from the exit object, must share the material.
        var images = Find("CanvasGUI/GameScene/PanelLevels/Level_001").GetComponentsInChildren<Image>(true);
        Assert.Contains(images, i => i.name == "Hidden");
        Assert.Contains(images, i => i.name == "NextButton");
        Assert.All(images, i => Assert.Same(material, i.material));
    }

    [Fact]
    public void Job23_EditLevelModeOpensTheLevelWithoutTheMenu() {
        // With editLevel 1 the game skips the menu and places the level directly under Stage_01,
        // linked to that stage's StageController, with the stage background playing.
        Boot(editLevel: 1);
        Assert.True(Config.EditLevelMode);
        Assert.False(Shown("CanvasGUI/MenuPanel"));
        Assert.True(Shown("CanvasGUI/GameScene"));
        var stage = GameObject.Find("Stage_01").GetComponent<StageController>();
        Assert.Equal(stage, Find("CanvasGUI/GameScene/PanelLevels/Stage_01/Level_001").GetComponent<LevelController>().stageController);
        Assert.Equal(("Stage_01_bg", true), (Sfx("Stage_01_bg").clip.name, Sfx("Stage_01_bg").isPlaying));
        Tap("CanvasGUI/GameScene/PanelLevels/Stage_01/ExitTrigger", 1.5f);
        // Solving and completing in edit mode only logs EditMode lines, and level 1 stays
        // Available, so progress isn't saved.
        Assert.Contains(log, l => l.Contains("[EditMode] *** LEVEL 1 SOLVED ****"));
        Tap("CanvasGUI/GameScene/PanelLevels/Objects/ExitObject/Exit/NextButton");
        Assert.Contains(log, l => l.Contains("[EditMode] *** LEVEL 1 COMPLETE ****"));
        Assert.Equal(State.Available, LevelManager.Inst.GetLevel(1).state);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void Job24_AdsGoThroughTheAggregatorToTheNetwork() {
        Boot();
        var ads = AdsManager.Inst;
        // At boot an interstitial is ready but a rewarded video is not until FetchAd. Showing the
        // interstitial uses it up, and it is ready again within 0.1 s.
        Assert.True(ads.IsAdAvailable(AdType.Interstitial));
        Assert.False(ads.IsAdAvailable(AdType.RewardedVideo));
        ads.FetchAd(AdType.RewardedVideo);
        Assert.True(ads.IsAdAvailable(AdType.RewardedVideo));
        Assert.True(ads.ShowAd(AdType.Interstitial));
        Assert.False(ads.IsAdAvailable(AdType.Interstitial));
        Player.Run(0.1f);
        Assert.True(ads.IsAdAvailable(AdType.Interstitial));
    }
}
