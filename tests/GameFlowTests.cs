/*
 * Drives the whole game through simulated taps, key presses and drags, advancing play time after
 * each, and checks which objects are shown, what labels read and which integers land in the prefs
 * file. Seed writes that file before Boot so a test starts from chosen level and stage states, and
 * Saved reads it back afterwards. The stored values are read as 0 Locked, 2 Available, 3 Passed
 * and 4 Completed, matching the sprites and rules the tests assert. Later tests pin down the
 * unlock and repair rules and the managers' naming, defaults and prefab caching.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest {
    /// <summary>
    /// Path prefixes built by concatenation, so M is the game GUI panel prefix plus "GameMenu/" and
    /// C is the dialog panel prefix plus "CustomDialog/".
    /// </summary>
    const string G = "CanvasGUI/GameScene/", P = G + "PanelLevels/", U = G + "GameGUIPanel/", M = U + "GameMenu/",
        D = "CanvasGUI/DialogPanel/", C = D + "CustomDialog/", H = "CanvasGUI/MenuPanel/HeaderButton";

    /// <summary>
    /// GameObject.Find only finds the active root, while transform.Find on the rest of the path
    /// also reaches inactive children, so hidden panels return false instead of failing the lookup.
    /// Example: the exit dialog path looks up "CanvasGUI" and then "DialogPanel/ExitDialog". The
    /// root must exist and be active, or the .transform access throws.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(path.Split('/')[0]).transform.Find(path.Split('/', 2)[1]) is Transform t && t.gameObject.activeInHierarchy;
    /// <summary>
    /// Returns the first value stored for the key, or 0 when the file or the key is missing.
    /// Matching on key plus "=" keeps "Level_01" from matching "Level_010=4"; "Level_008=4" gives
    /// 4.
    /// </summary>
    int Saved(string key) => File.Exists(prefs) ? File.ReadAllLines(prefs).Where(l => l.StartsWith(key + "=")).Select(l => int.Parse(l.Split('=')[1])).FirstOrDefault() : 0;
    /// <summary>
    /// Replaces the whole file, so a later Seed drops everything earlier boots wrote.
    /// </summary>
    void Seed(params string[] lines) => File.WriteAllLines(prefs, lines);
    /// <summary>
    /// The callers tap that level's exit right after booting, so the debug settings are what place
    /// play on the chosen level.
    /// </summary>
    void BootAt(int level) { Config.Debug = true; Config.DebugLevel = level; Boot(); }
    /// <summary>
    /// The stage index uses integer division by 10: level 10 gives 9/10+1 = 1, so Stage_01; level
    /// 11 gives Stage_02; level 50 gives Stage_05.
    /// </summary>
    static string Exit(int level) => $"{P}Level_{level:000}/Stage_0{(level - 1) / 10 + 1}/ExitTrigger";
    static string Next(int level) => $"{P}Level_{level:000}/ExitObject/Exit/NextButton";

    [Fact]
    public void Job01_BootShowsTheMainMenu() {
        // Player output is captured here, before boot, so the session-start and loading log lines
        // can be ordered afterwards.
        var output = new StringWriter();
        Player.Output = output;
        Host.Scenes.Boot(prefs);
        Player.Run(0.2f);
        // After 0.2 s the loading screen is mid-fade and the main canvas does not exist yet.
        Assert.InRange(GameObject.Find("LoadingCanvas").transform.GetChild(0).GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Assert.Null(GameObject.Find("CanvasGUI"));
        Player.Run(3);
        Assert.Equal("LEVELS", Text(H + "/Text"));
        Assert.Null(GameObject.Find("LoadingCanvas"));
        Assert.False(Shown(D + "SettingsDialog") || Shown(D + "ExitDialog") || Shown(D + "RateUsDialog") || Shown(D + "CustomDialog"));
        var play = Find("CanvasGUI/MainMenuScene/PlayButton");
        // The raycast at the play button's own screen point must hit that button, so no leftover
        // overlay or dialog sits above it.
        Assert.Equal(play, Player.Raycast(Player.ScreenPoint(play)));
        var text = output.ToString();
        // IndexOf returns -1 when a line is absent, which fails the lower bound; the upper bound
        // requires the session to start before the loading event ends.
        Assert.InRange(text.IndexOf("[Flurry] StartSession"), 0, text.IndexOf("EndLogEvent: ShowLoading"));
        Assert.DoesNotContain("Exception", text);
    }

    [Fact]
    public void Job02_MainMenu() {
        Boot();
        Tap("CanvasGUI/MenuPanel/SettingsButton");
        Assert.True(Shown(D + "SettingsDialog"));
        Tap(D + "SettingsDialog/BackButton");
        Tap("CanvasGUI/MenuPanel/BackButton");
        Assert.True(Shown(D + "ExitDialog"));
        Tap(D + "ExitDialog/BackButton");
        // Tapping the header from the main menu opens the stages screen, whose header names the
        // first stage.
        Tap(H, 1);
        Assert.Equal("LONDON", Text(H + "/Text"));
        Tap("CanvasGUI/MenuPanel/BackButton", 1);
        Assert.Equal("LEVELS", Text(H + "/Text"));
        Tap("CanvasGUI/MainMenuScene/LevelsButton", 1);
        Assert.Equal("LONDON", Text(H + "/Text"));
        Tap("CanvasGUI/MenuPanel/BackButton", 1);
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        // The level number label reads "0 1" for level 1 and "1 2" for level 12.
        Assert.Equal("0 1", Text(M + "LevelNumber"));
        Assert.True(Shown(P + "Level_001/Stage_01/Level_001"));
    }

    [Fact]
    public void Job03_SettingsDialog() {
        Boot();
        const string S = D + "SettingsDialog/SoundButton";
        Tap("CanvasGUI/MenuPanel/SettingsButton");
        // "X" marks sound on and an empty label marks it off; turning it off pauses the
        // AudioListener.
        Assert.Equal("X", Text(S + "/SoundValue"));
        Tap(S);
        Assert.Equal("", Text(S + "/SoundValue"));
        Assert.True(AudioListener.pause);
        Tap(S);
        Assert.False(AudioListener.pause);
        // A third tap leaves sound off, and the reboot below shows that the off setting was saved.
        Tap(S);
        Tap(D + "SettingsDialog/BackButton");
        Assert.False(Shown(D + "SettingsDialog"));
        Tap("CanvasGUI/MenuPanel/BackButton");
        Tap(D + "ExitDialog/ExitButton");
        Boot();
        Assert.True(AudioListener.pause);
        Tap("CanvasGUI/MenuPanel/SettingsButton");
        Assert.Equal("", Text(S + "/SoundValue"));
    }

    [Fact]
    public void Job04_ExitDialog() {
        Boot();
        Tap("CanvasGUI/MenuPanel/BackButton");
        foreach (var link in new[] { "Fb", "Vk", "Gp", "Tw", "DS1", "DS2" }) Tap(D + "ExitDialog/" + link + "Button");
        // Each of the six link buttons must open a different URL.
        Assert.Equal(6, Player.OpenedUrls.Distinct().Count());
        Assert.Contains("market://details?id=com.norvaren.doorsseasons.part1", Player.OpenedUrls);
        Tap(D + "ExitDialog/BackButton");
        // Closing the dialog with Back must not request a quit; only the exit button does.
        Assert.False(Shown(D + "ExitDialog") || Player.QuitRequested);
        Tap("CanvasGUI/MenuPanel/BackButton");
        Tap(D + "ExitDialog/ExitButton");
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void Job05_RateUsDialog() {
        Seed("continue_level=11");
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        // Finishing level 11 and going on to level 12 is what brings up the rate-us dialog, logged
        // with the source level.
        Tap(Exit(11), 1.5f);
        Tap(Next(11), 1);
        Assert.Equal("1 2", Text(M + "LevelNumber"));
        Assert.Contains(log, l => l.Contains("LogEvent: DialogRateUs_Show {src=Level_011}"));
        foreach (var link in new[] { "Fb", "Vk", "Gp", "Tw", "DS1", "DS2", "Yes" }) Tap(D + "RateUsDialog/" + link + "Button");
        Assert.Equal(7, Player.OpenedUrls.Distinct().Count());
        Assert.Equal("market://details?id=com.norvaren.doors3", Player.OpenedUrls.Last());
        Assert.Contains(log, l => l.Contains("LogEvent: DialogRateUs_ButtonYes"));
        Tap(D + "RateUsDialog/NoButton");
        Assert.Contains(log, l => l.Contains("LogEvent: DialogRateUs_ButtonNo"));
        Assert.False(Shown(D + "RateUsDialog"));
    }

    [Fact]
    public void Job06_StagesScreen() {
        // With 40 levels, Stage5 is marked Missed while Stage2 is only Locked.
        Config.LevelsCount = 40;
        Boot();
        Tap("CanvasGUI/MainMenuScene/LevelsButton", 1);
        const string S = "CanvasGUI/StagesScene/";
        Assert.Equal("LONDON", Text(H + "/Text"));
        Assert.False(Shown(S + "Scroll/Stage1/Locked") || Shown(S + "Scroll/Stage2/Missed"));
        Assert.True(Shown(S + "Scroll/Stage2/Locked") && Shown(S + "Scroll/Stage5/Missed"));
        var scroll = Player.ScreenPoint(Find(S + "Scroll"));
        // A 100-pixel drag to the left moves the scroll one stage on, and the header follows.
        Player.Drag(scroll, scroll - new Vector2(100, 0));
        Player.Run(1);
        Assert.Equal("MADAGASKAR", Text(H + "/Text"));
        Assert.InRange(Find(S + "Scroll").GetComponent<ScrollRect>().horizontalNormalizedPosition, 0.1f, 1 / 6f);
        Tap(H, 1);
        // Tapping the header of a locked stage opens the custom dialog instead of the levels
        // screen.
        Assert.Equal("STAGE CLOSED", Text(C + "Header"));
        Assert.True(Shown(C + "MoreGamesGroup"));
        Tap(C + "Button1");
        Tap(S + "ArrowRight", 0.5f);
        Assert.Equal("TOKYO", Text(H + "/Text"));
        var bar = Player.ScreenPoint(Find(S + "ScrollBar"));
        // Pressing the scroll bar to the right of its centre jumps the scroll further along.
        Player.PointerDown(bar + new Vector2(90, 0));
        Player.PointerUp(bar + new Vector2(90, 0));
        Player.Run(0.5f);
        Assert.Equal("AFTER UPDATE!", Text(H + "/Text"));
        Tap(H, 1);
        Assert.Equal("STAGE MISSED", Text(C + "Header"));
        Tap(C + "Button1");
        Tap(S + "ArrowRight");
        Tap(S + "ArrowRight");
        Tap(S + "Scroll/Stage7");
        Tap(S + "ArrowLeft", 0.5f);
        Assert.Equal("Doors Seasons", Text(H + "/Text"));
        Tap(S + "Scroll/Stage6");
        // URLs are recorded in tap order, so Stage7's link comes before Stage6's.
        Assert.Equal(new[] { "market://details?id=com.norvaren.doorsseasons.part2", "market://details?id=com.norvaren.doorsseasons.part1" }, Player.OpenedUrls);
        // Pressing far left on the bar brings the scroll back to the first stage.
        Player.PointerDown(bar - new Vector2(300, 0));
        Player.PointerUp(bar - new Vector2(300, 0));
        Tap(S + "Scroll/Stage1", 1);
        Assert.Equal("01", Text("CanvasGUI/LevelsScene/Level1/Label"));
        Tap("CanvasGUI/LevelsScene/BackButton", 1);
        Tap("CanvasGUI/MenuPanel/BackButton", 1);
        Assert.Equal("LEVELS", Text(H + "/Text"));
    }

    [Fact]
    public void Job07_LevelsScreen() {
        Config.LevelsCount = 5;
        // Level 1 Completed, level 2 Available, level 3 has no key and stays Locked, and level 6
        // lies beyond the count of 5 and shows as Missed.
        Seed("Level_001=4", "Level_002=2");
        Boot();
        Tap("CanvasGUI/MainMenuScene/LevelsButton", 1);
        Tap(H, 1);
        const string L = "CanvasGUI/LevelsScene/Level";
        string Sprite(int i) => Find(L + i + "/Image").GetComponent<Image>().sprite.name;
        Assert.Equal(new[] { "LevelCompleted", "LevelAvailable", "LevelLocked", "LevelMissed" }, new[] { Sprite(1), Sprite(2), Sprite(3), Sprite(6) });
        Assert.Equal("10", Text(L + "10/Label"));
        Tap(L + "3", 1);
        Assert.Equal("LEVEL CLOSED", Text(C + "Header"));
        Tap(C + "Button1");
        Tap(L + "6", 1);
        Assert.Equal("LEVEL MISSED", Text(C + "Header"));
        Tap(C + "Button1");
        Tap("CanvasGUI/LevelsScene/BackButton", 1);
        Assert.Equal("LONDON", Text(H + "/Text"));
        Tap(H, 1);
        Tap(L + "1", 1);
        Assert.Equal("0 1", Text(M + "LevelNumber"));
        Assert.True(Shown(P + "Level_001/Stage_01/Level_001"));
    }

    [Fact]
    public void Job08_LevelLoading() {
        Seed("continue_level=12", "Level_011=2");
        Boot();
        // The registered level carries an inactive "Shown" child. The level controller's private
        // onLevelShow event is read by reflection and given a persistent SetActive(true) call, so
        // the child becomes active only when the game fires that event.
        Resources.Register("Levels/Level_012", () => {
            var level = new GameObject("Level_012", typeof(RectTransform));
            var controller = level.AddComponent<LevelController>();
            var mark = new GameObject("Shown", typeof(RectTransform));
            mark.transform.SetParent(level.transform, false);
            mark.SetActive(false);
            var show = (UnityEngine.EventSystems.EventTrigger.TriggerEvent)typeof(LevelController)
                .GetField("onLevelShow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(controller);
            show.AddPersistentCall(mark, "SetActive", true);
            return level;
        });
        Tap("CanvasGUI/MainMenuScene/PlayButton", 0.04f);
        // 0.04 s after the tap the loading panel is still visible and the level has not been
        // shown.
        Assert.True(Find("CanvasGUI/LoadingPanel").GetComponent<CanvasGroup>().alpha > 0);
        Assert.False(Shown(P + "Level_012/Stage_02/Level_012/Shown"));
        Player.Run(1.5f);
        Assert.True(Shown(P + "Level_012/Stage_02/Level_012/Shown"));
        Assert.Equal(0, Find("CanvasGUI/LoadingPanel").GetComponent<CanvasGroup>().alpha);
        // The level's stage parent is placed at (0, 125).
        Assert.Equal(new Vector2(0, 125), ((RectTransform)Find(P + "Level_012").transform.parent).anchoredPosition);
        Assert.Equal("1 2", Text(M + "LevelNumber"));
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "HomeButton", 1);
        Assert.Equal("MADAGASKAR", Text(H + "/Text"));
        // Going home from level 12 lands on that stage's levels screen, whose first slot is level
        // 11.
        Assert.Equal("11", Text("CanvasGUI/LevelsScene/Level1/Label"));
        Tap("CanvasGUI/LevelsScene/Level1", 1);
        Assert.Equal("1 1", Text(M + "LevelNumber"));
        // Starting level 11 from the levels screen makes it the continue level.
        Assert.Equal(11, PrefsManager.Inst.GetContinueLevelId());
        NoExceptions();
    }

    [Fact]
    public void Job09_LevelCompletion() {
        Seed("continue_level=8");
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        var old = Find(P + "Level_008");
        Tap(Exit(8), 0.5f);
        // Completion is saved at once: level 8 becomes 4 and level 9 becomes 2, while the Next
        // button is still hidden.
        Assert.Equal(new[] { 4, 2 }, new[] { Saved("Level_008"), Saved("Level_009") });
        Assert.False(Shown(Next(8)));
        Player.Run(0.6f);
        Tap(Next(8), 0.1f);
        Assert.Contains(log, l => l.Contains("[Ads] ShowAd interstitial"));
        // The old level object survives the tap and is destroyed only after the transition;
        // Unity's bool conversion turns false once it is destroyed.
        Assert.True(old);
        Player.Run(1);
        Assert.False(old);
        Assert.Equal("0 9", Text(M + "LevelNumber"));
        Assert.True(Shown(P + "Level_009/Stage_01/Level_009"));
        Assert.Equal(9, PrefsManager.Inst.GetContinueLevelId());
    }

    [Fact]
    public void Job10_GameMenu() {
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        var menu = (RectTransform)Find(M + "LevelNumber").transform.parent;
        Tap(U + "MenuButton", 0.2f);
        Input.Press(KeyCode.Escape);
        // The first Escape arrives while the menu is still sliding in and leaves it open at y 0;
        // the second closes it to -1150.
        Player.Run(0.26f);
        Assert.Equal(0, menu.anchoredPosition.y);
        Input.Press(KeyCode.Escape);
        Player.Run(0.5f);
        Assert.Equal(-1150, menu.anchoredPosition.y);
        var old = Find(P + "Level_001");
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "RestartButton", 0.1f);
        // Within 0.1 s the restart splash is up, the old level is destroyed and a fresh level 1 is
        // shown.
        Assert.True(Shown(G + "RestartSplash") && !old && Shown(P + "Level_001/Stage_01/Level_001"));
        Player.Run(1);
        Assert.False(Shown(G + "RestartSplash"));
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "HomeButton", 1);
        Assert.Equal("LONDON", Text(H + "/Text"));
        // Returning home empties and hides the levels panel.
        Assert.Equal(0, menu.parent.parent.Find("PanelLevels").childCount);
        Assert.False(Shown(G + "PanelLevels"));
    }

    [Fact]
    public void Job11_HelpPanel() {
        Seed("Level_002=2");
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        Tap(U + "HelpButton");
        foreach (var link in new[] { "Fb", "Vk", "Gp", "Tw" }) Tap(U + "HelpPanel/" + link + "Button");
        Assert.Equal(4, Player.OpenedUrls.Distinct().Count());
        Tap(U + "HelpPanel/BackButton");
        Assert.False(Shown(U + "HelpPanel"));
        Tap(U + "HelpButton");
        // Skipping from the help panel moves on to level 2 without marking level 1 as finished.
        Tap(U + "HelpPanel/SkipButton", 1.5f);
        Assert.False(Shown(U + "HelpPanel"));
        Assert.Equal("0 2", Text(M + "LevelNumber"));
        Assert.Equal(0, Saved("Level_001"));
    }

    [Fact]
    public void Job12_SkipByRewardedVideo() {
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "SkipButton", 0.5f);
        // The first skip finds no rewarded video, logs a fetch and leaves the menu closed after
        // the dialog is dismissed.
        Assert.Equal("Video Ads is not available!", Text(C + "Header"));
        Assert.Contains(log, l => l.Contains("[Ads] FetchAd rewardedVideo"));
        Tap(C + "Button1");
        Assert.Equal(-1150, ((RectTransform)Find(M + "SkipButton").transform.parent).anchoredPosition.y);
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "SkipButton", 0.5f);
        Assert.Equal("Watch a Video?", Text(C + "Header"));
        // The second skip offers the video; accepting opens level 2 and saves it as 2 without
        // touching level 1.
        Tap(C + "Button1", 1.5f);
        Assert.False(Shown(C + "Header"));
        Assert.Equal("0 2", Text(M + "LevelNumber"));
        Assert.Equal(new[] { 0, 2 }, new[] { Saved("Level_001"), Saved("Level_002") });
    }

    /// <summary>
    /// Opens the game menu and presses skip, waiting long enough for the next level to load.
    /// </summary>
    void Skip() { Tap(U + "MenuButton", 0.5f); Tap(M + "SkipButton", 1.5f); }

    [Fact]
    public void UnlockRulesOnCompleting() {
        // *0 opens the next stage, *9 the stage after with its first level; a replay changes nothing; the last level ends.
        BootAt(10);
        // No wait is given, so the states below are written during the tap itself.
        Tap(Exit(10));
        // Completing level 10 opens level 11 and stage 2, but level 12 stays locked.
        Assert.Equal(new[] { 4, 2, 2, 0 }, new[] { Saved("Level_010"), Saved("Level_011"), Saved("Stage_02"), Saved("Level_012") });
        BootAt(19);
        Tap(Exit(19));
        // Completing level 19 opens level 20, stage 3 and level 21.
        Assert.Equal(new[] { 2, 2, 2 }, new[] { Saved("Level_020"), Saved("Stage_03"), Saved("Level_021") });
        Seed("Level_009=4");
        BootAt(9);
        Tap(Exit(9));
        // With level 9 already Completed, replaying it opens neither level 10 nor stage 2.
        Assert.Equal(new[] { 0, 0 }, new[] { Saved("Level_010"), Saved("Stage_02") });
        BootAt(50);
        Tap(Exit(50), 1.5f);
        // Level 50 is the last, so pressing Next shows the rate-us dialog and a stages header.
        Assert.Equal(4, Saved("Level_050"));
        Tap(Next(50), 1.5f);
        Assert.True(Shown(D + "RateUsDialog"));
        Assert.Equal("MEXICO", Text(H + "/Text"));
        NoExceptions();
    }

    [Fact]
    public void UnlockRulesOnSkipping() {
        // Skipping (next level open) applies the *0 and *9 stage rules without completing the level.
        Seed("Level_011=2");
        BootAt(10);
        Skip();
        // Level 10 is not completed by the skip, yet stage 2 opens; level 12 stays locked.
        Assert.Equal(new[] { 0, 2, 0 }, new[] { Saved("Level_010"), Saved("Stage_02"), Saved("Level_012") });
        Seed("Level_020=2");
        BootAt(19);
        Skip();
        // Skipping 19 opens stage 3 and level 21 but neither finishes 19 nor opens 22.
        Assert.Equal(new[] { 0, 2, 2, 0 }, new[] { Saved("Level_019"), Saved("Stage_03"), Saved("Level_021"), Saved("Level_022") });
    }

    [Fact]
    public void StartupRepairs() {
        // Only the first locked level and stage are repaired; a Completed stage opens its first level.
        Seed("Level_001=4", "Level_004=4", "Level_010=4", "Level_020=4", "Stage_04=4");
        Boot();
        // Level 2 is the first locked level after a finished one and is opened; levels 3 and 5
        // stay locked even though 4 is Completed.
        Assert.Equal(new[] { 2, 0, 0 }, new[] { Saved("Level_002"), Saved("Level_003"), Saved("Level_005") });
        // Stage 2 is opened, stage 3 is not, and the Completed Stage_04 opens its first level, 31.
        Assert.Equal(new[] { 2, 0, 2 }, new[] { Saved("Stage_02"), Saved("Stage_03"), Saved("Level_031") });
    }

    [Fact]
    public void StateOrdering() {
        // Passed counts as finished for the level repair but not for the stage repair, opens from the levels screen
        // and is not lowered by an unlock.
        Seed("Level_001=3", "Level_003=3", "Level_010=3");
        Boot();
        // Passed level 1 lets the repair open level 2, but Passed level 10 does not open stage 2.
        Assert.Equal(new[] { 2, 0 }, new[] { Saved("Level_002"), Saved("Stage_02") });
        Tap("CanvasGUI/MainMenuScene/LevelsButton", 1);
        Tap(H, 1);
        Tap("CanvasGUI/LevelsScene/Level1", 1.5f);
        Assert.Equal("0 1", Text(M + "LevelNumber"));
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "HomeButton", 1);
        Tap("CanvasGUI/LevelsScene/Level2", 1.5f);
        Tap(Exit(2));
        // Completing level 2 sets it to 4 and leaves the Passed level 3 at 3 instead of lowering
        // it to 2.
        Assert.Equal(new[] { 4, 3 }, new[] { Saved("Level_002"), Saved("Level_003") });
    }

    [Fact]
    public void PrefsManagerDefaults() {
        PlayerPrefs.SetInt("Level_003", 0);
        var p = PrefsManager.Inst;
        // An explicit 0 and a missing key both read as Locked.
        Assert.Equal(new[] { State.Locked, State.Locked, State.Locked }, new[] { p.GetLevelState(new Level(3)), p.GetLevelState(new Level(4)), p.GetStageState(new Stage(2, "")) });
        // With nothing stored, the continue level is 1 and sounds are on.
        Assert.Equal(1, p.GetContinueLevelId());
        Assert.True(p.IsSoundsEnabled());
    }

    [Fact]
    public void ExtraManagerNamesAndIds() {
        var x = ExtraManager.Inst;
        // Level names are padded to three digits, short strings to two, and level 21 belongs to
        // stage 3.
        Assert.Equal(new[] { "Level_009", "Level_010", "09", "10", "Stage_03", "Stage_03" }, new[] { x.GetLevelNameById(9), x.GetLevelNameById(10),
            x.GetShortLevelStrById(9), x.GetShortLevelStrById(10), x.GetStageNameById(3), x.GetStageNameByLevelId(21) });
        // Each stage holds ten levels, so 10 is still stage 1 and 11 starts stage 2.
        Assert.Equal(new[] { 1, 1, 2, 5 }, new[] { 1, 10, 11, 50 }.Select(x.GetStageIdByLevelId));
    }

    [Fact]
    public void LevelResourcesCachingAndUnloading() {
        Seed("continue_level=9");
        Boot();
        Tap("CanvasGUI/MainMenuScene/PlayButton", 1);
        Tap(Exit(9), 1.5f);
        Tap(Next(9), 1.5f);
        var res = LevelResourcesManager.Inst;
        Level Lv(int id) => LevelManager.Inst.GetLevel(id);
        // Levels 9 and 10 share a stage, so the same cached prefab object comes back for both.
        Assert.Same(res.GetStageAndLevelPrefabs(Lv(9)), res.GetStageAndLevelPrefabs(Lv(10)));
        Tap(U + "MenuButton", 0.5f);
        Tap(M + "HomeButton", 1);
        // The prefabs are still cached, so level 10 is shown straight after the tap with no extra
        // wait.
        Player.Tap(Find("CanvasGUI/LevelsScene/Level10"));
        Assert.True(Shown(P + "Level_010/Stage_01/Level_010"));
        Player.Run(1);
        Assert.Equal(0, Find("CanvasGUI/LoadingPanel").GetComponent<CanvasGroup>().alpha);
        Tap(Exit(10), 1.5f);
        Tap(Next(10), 1.5f);
        // Moving on to level 11 in the next stage unloads the previous stage's prefabs.
        Assert.Null(res.GetStageAndLevelPrefabs(Lv(10)));
        Assert.NotNull(res.GetStageAndLevelPrefabs(Lv(11)));
        NoExceptions();
    }
}
