// Stand-in for the engine's scenes and prefabs (the host's part; no engine scene is written): builds, blank, only the
// objects that the game's code looks up — scene 0 (loading), scene 1 (the GUI) and the prefabs that Resources serves.
// Buttons are EventTrigger entries wired as a scene's persistent calls; sprites, clips and material are placeholders.
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {

public static class Scenes {
    public const float Width = 650, Height = 1150;

    /// <summary>A fresh play session with the scenes and prefabs registered and scene 0 loaded. With editLevel above
    /// zero the player is the editor with the develop panel active and that level open in scene 1.</summary>
    public static void Boot(string prefsPath, int editLevel = 0) {
        Player.Reset(prefsPath);
        // Unity's Application.isEditor is read-only and reports where the player runs. Here it is
        // assigned, so a session booted with editLevel above zero takes the editor's code paths.
        Application.isEditor = editLevel > 0;
        Player.AddScene(0, Loading);
        Player.AddScene(1, () => Gui(editLevel));
        // Unity's Resources has no Register method and loads assets from the project by path. Here
        // each path is tied to a builder method, so loading ExitObject, a stage or a level runs
        // that builder instead.
        Resources.Register("ExitObject", Exit);
        for (int i = 1; i <= 5; i++) { int id = i; Resources.Register("Stages/Stage_0" + id, () => Stage(id)); }
        for (int i = 1; i <= 50; i++) { int id = i; Resources.Register($"Levels/Level_{id:000}", () => Level(id)); }
        Player.LoadScene(0);
    }

    static void Loading() {
        var go = Node("LoadingScene", Canvas("LoadingCanvas"), 0, 0, Width, Height);
        var scene = go.AddComponent<LoadingScene>();
        scene.loadingPanelGroup = go.AddComponent<CanvasGroup>();
        scene.loadingPanelAnimation = Fade(go, "Show", 1, scene, "OnShowed");
        Fade(go, "Hide", 0, scene, "OnHided");
    }

    static void Gui(int editLevel) {
        var canvas = Canvas("CanvasGUI");
        var gui = canvas.gameObject.AddComponent<GUIController>();
        gui.graphicRaycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        var background = Node("Background", canvas, 0, 0, Width, Height);
        gui.blockTouchPanel = Node("BlockTouchPanel", canvas, 0, 0, Width, Height).AddComponent<BlockTouchPanel>();

        gui.mainMenu = SceneNode<MainMenuScene>("MainMenuScene", canvas, true);
        gui.stages = SceneNode<StagesScene>("StagesScene", canvas, false);
        gui.levels = SceneNode<LevelsScene>("LevelsScene", canvas, false);
        gui.gameScene = SceneNode<GameScene>("GameScene", canvas, false);
        gui.menuPanel = Node("MenuPanel", canvas, 0, 0, Width, Height, false).AddComponent<MenuPanel>();
        var dialogs = Node("DialogPanel", canvas, 0, 0, Width, Height, false);
        gui.dialogPanel = dialogs.AddComponent<DialogPanel>();
        gui.loadingPanel = Node("LoadingPanel", canvas, 0, 0, Width, Height).AddComponent<LoadingPanel>();
        gui.developPanel = (RectTransform)Node("DevelopPanel", canvas, 0, 0, 10, 10, false).transform;
        gui.developPanel.gameObject.SetActive(editLevel > 0);
        gui.debugPanel = Node("DebugPanel", canvas, 0, 0, Width, Height, false).AddComponent<DebugPanel>();

        // Main menu, with the shared menu panel whose animator reports the main-menu and stages poses.
        Button("PlayButton", gui.mainMenu.transform, 0, 0, gui.mainMenu, "OnClickPlayButton", null, 300, 100);
        Button("LevelsButton", gui.mainMenu.transform, 0, -150, gui.mainMenu, "OnClickLevelsButton", null, 300, 100);
        var menu = gui.menuPanel;
        menu.gameObject.AddComponent<MenuAnimatorListener>();
        var animator = menu.gameObject.AddComponent<Animator>();
        // Unity's Animator has no AddEvent method; in Unity, animation events belong to an
        // AnimationClip. Here they are added straight to the animator that the menu panel carries.
        animator.AddEvent("Scene", 1, "OnMainMenuSceneShowed", 0.5f);
        animator.AddEvent("Scene", 2, "OnStagesSceneShowed", 0.5f);
        var header = Button("HeaderButton", menu.transform, 0, 500, menu, "OnClickTextButton", null, 400, 80);
        header.GetComponent<EventTrigger>().Add(EventTriggerType.PointerDown, menu, "OnPressTextButton");
        menu.textButton = Label("Text", header.transform, 0, 0);
        Button("BackButton", menu.transform, -275, 500, menu, "OnClickBackButton", null, 80, 80);
        Button("SettingsButton", menu.transform, 275, 500, menu, "OnClickSettingsButton", null, 80, 80);
        menu.bgObjects = new[] { background };

        // Stages: five stages and two links in a snapping scroll with its bar and arrows.
        var stages = gui.stages;
        stages.canvasGroup = stages.GetComponent<CanvasGroup>();
        var scroll = Node("Scroll", stages.transform, 0, 0, Width, 400);
        scroll.AddComponent<ScrollRect>();
        stages.scroll = scroll.AddComponent<ScrollRectSnap>();
        stages.scroll.stepSens = 50;
        scroll.AddComponent<EventTrigger>().Add(EventTriggerType.BeginDrag, stages.scroll, "DragBegin").Add(EventTriggerType.EndDrag, stages.scroll, "DragEnd");
        stages.scroll.items = new GameObject[7];
        stages.stageButtons = new StageButton[7];
        for (int i = 0; i < 7; i++) {
            var go = Node("Stage" + (i + 1), scroll.transform, -270 + i * 90, 0, 80, 80);
            var button = stages.stageButtons[i] = go.AddComponent<StageButton>();
            if (i < 5) go.AddComponent<EventTrigger>().Add(EventTriggerType.PointerClick, button, "OnClick");
            else go.AddComponent<EventTrigger>().Add(EventTriggerType.PointerClick, stages, "OnClickStage", i + 1);
            Set(button, "image", go.GetComponent<Image>());
            Set(button, "missedSprite", new Sprite("StageMissed", 80, 80));
            Set(button, "lockedImage", Node("Locked", go.transform, 0, 0, 40, 40));
            Set(button, "missedImage", Node("Missed", go.transform, 0, 0, 40, 40));
            if (i >= 5) foreach (Transform mark in go.transform) mark.gameObject.SetActive(false); // a link is never locked or missed
            stages.scroll.items[i] = go;
        }
        var bar = Node("ScrollBar", stages.transform, 0, -300, 630, 40);
        bar.AddComponent<StagesScrollBarSelectScript>().count = 7;
        bar.AddComponent<EventTrigger>().Add(EventTriggerType.PointerDown, stages.scroll, "OnScrollBarPointerDown");
        Button("ArrowLeft", stages.transform, -290, 250, stages, "SetPrevStage", null, 60, 60);
        Button("ArrowRight", stages.transform, 290, 250, stages, "SetNextStage", null, 60, 60);

        // Levels: ten buttons with state sprites and two-digit numbers.
        var levels = gui.levels;
        levels.GetComponent<CanvasGroup>().alpha = 0;
        Fade(levels.gameObject, "Show", 1, levels, "OnSceneShowed");
        Fade(levels.gameObject, "Hide", 0, levels, "OnSceneHided");
        levels.levelButtons = new LevelButton[10];
        for (int i = 0; i < 10; i++) {
            var go = Node("Level" + (i + 1), levels.transform, -240 + i % 5 * 120, 100 - i / 5 * 150, 100, 100);
            var button = levels.levelButtons[i] = go.AddComponent<LevelButton>();
            go.AddComponent<EventTrigger>().Add(EventTriggerType.PointerClick, button, "OnClick");
            button.image = Node("Image", go.transform, 0, 0, 80, 80).GetComponent<Image>();
            button.levelIdLabel = Label("Label", go.transform, 0, -30);
            button.missedSprite = new Sprite("LevelMissed", 80, 80);
            button.lockedSprite = new Sprite("LevelLocked", 80, 80);
            button.availableSprite = new Sprite("LevelAvailable", 90, 90);
            button.completedSprite = new Sprite("LevelCompleted", 90, 90);
            button.offsetCompleted = new Vector2(0, 5);
        }
        Button("BackButton", levels.transform, -275, -450, levels, "OnClickBackButton", null, 80, 80);

        // Game scene: the level panel and the bottom panel slide, the splash drives a restart.
        var game = gui.gameScene;
        game.levelPanel = (RectTransform)Node("PanelLevels", game.transform, Width, 125, Width, 900, false).transform;
        game.bottomPanel = (RectTransform)Node("BottomPanel", game.transform, 0, -700, Width, 150).transform;
        Move(game.levelPanel.gameObject, "Show", new Vector2(0, 125), game, "OnSceneShowed");
        Move(game.levelPanel.gameObject, "Hide", new Vector2(Width, 125), game, "OnSceneHided");
        Move(game.bottomPanel.gameObject, "Show", new Vector2(0, -500), game, "OnSceneShowed");
        Move(game.bottomPanel.gameObject, "Hide", new Vector2(0, -700), game, "OnSceneHided");
        Move(game.levelPanel.gameObject, "ChangeLevel", new Vector2(0, 125), game, "OnLevelChanged");
        var splash = game.levelRestartSplash = Node("RestartSplash", game.transform, 0, 0, Width, Height);
        splash.AddComponent<CanvasGroup>();
        var restart = Fade(splash, "Restart", 0, game, "OnRestarted", 0.5f);
        restart.autoPlay = true;
        restart.onComplete.AddPersistentCall(splash, "SetActive", false);
        splash.SetActive(false);
        GamePanel(gui, game);
        Dialogs(gui.dialogPanel);

        // Loading panel, debug panel with its FPS counter.
        var loading = gui.loadingPanel;
        loading.canvasGroup = loading.gameObject.AddComponent<CanvasGroup>();
        loading.canvasGroup.alpha = 0;
        loading.raycastFilter = loading.gameObject.AddComponent<RaycastFilter>();
        loading.animation = Fade(loading.gameObject, "Show", 1, loading, "OnShowed");
        Fade(loading.gameObject, "Hide", 0, loading, "OnHided");
        var debug = gui.debugPanel;
        debug.fpsCounter = Node("FPSCounter", debug.transform, 250, 550, 120, 40, false);
        debug.fpsCounter.AddComponent<FPSCounter>();
        debug.logPanel = Node("LogPanel", debug.transform, 0, 0, 600, 900);
        debug.logText = Label("LogText", debug.logPanel.transform, 0, 0);
        debug.logPanel.SetActive(false);
        Button("ToggleLog", debug.transform, -250, 550, debug, "ToggleLog", null, 100, 40);

        var hack = new GameObject("ImageMaterialHack").AddComponent<ImageMaterialHack>();
        hack.targetMaterial = new Material("UIMaterial");
        hack.targetImages = new System.Collections.Generic.List<Image> { background.GetComponent<Image>() };
        var sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
        sfx.bgMusic = Clip("bgMusic", 60);
        sfx.guiClick = Clip("guiClick"); sfx.buttonClick2 = Clip("buttonClick2"); sfx.buttonClick3 = Clip("buttonClick3");
        sfx.levelSuccess = Clip("levelSuccess", 2); sfx.levelChange = Clip("levelChange", 1); sfx.inventoryPickup = Clip("inventoryPickup");
        gui.mainCameraObject = new GameObject("Main Camera");
        gui.mainCameraObject.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var loader = new GameObject("StartLoadingController");
        loader.SetActive(false);
        var startLoading = loader.AddComponent<StartLoadingController>();
        if (editLevel > 0) EditLevel(game, editLevel);
        new GameObject("GameListener").AddComponent<GameListener>().startLoadingController = startLoading;
    }

    static void GamePanel(GUIController gui, GameScene game) {
        var panel = gui.gameGuiPanel = Node("GameGUIPanel", game.transform, 0, 0, Width, Height, false).AddComponent<GameGUIPanel>();
        var inventory = panel.inventory = Node("Inventory", panel.transform, 0, -500, 400, 120, false).AddComponent<Inventory>();
        inventory.slots = new System.Collections.Generic.List<InventorySlot>();
        for (int i = 0; i < 3; i++) {
            var slot = Node("Slot" + (i + 1), inventory.transform, -120 + i * 120, 0, 100, 100).AddComponent<InventorySlot>();
            slot.coverDefault = Node("CoverDefault", slot.transform, 0, 0, 100, 100).GetComponent<Image>();
            slot.coverActive = Node("CoverActive", slot.transform, 0, 0, 100, 100).GetComponent<Image>();
            slot.coverActive.gameObject.SetActive(false);
            var container = Node("Container", slot.transform, 0, 0, 100, 100);
            slot.slotContainerTransform = (RectTransform)container.transform;
            slot.slotContainerTouchable = container.AddComponent<Touchable>();
            slot.slotItemImage = Node("Item", container.transform, 0, 0, 100, 100).GetComponent<Image>();
            slot.slotItemTransform = slot.slotItemImage.rectTransform;
            inventory.slots.Add(slot);
        }
        var help = panel.helpPanel = Node("HelpPanel", panel.transform, 0, 0, Width, Height).AddComponent<HelpPanel>();
        Button("HelpButton", panel.transform, -275, 500, help, "Show", null, 80, 80);
        var gameMenu = panel.gameMenu = Node("GameMenu", panel.transform, 0, -Height, Width, Height, false).AddComponent<GameMenu>();
        Button("MenuButton", panel.transform, 275, 500, gameMenu, "OnClickMenuButton", null, 80, 80).transform.SetSiblingIndex(3);
        gameMenu.closeTrigger = Button("CloseTrigger", gameMenu.transform, 0, 0, gameMenu, "OnClickMenuButton", null, Width, Height);
        gameMenu.coverTrigger = Node("CoverTrigger", gameMenu.transform, 0, 0, Width, Height);
        gameMenu.closeTrigger.SetActive(false);
        gameMenu.coverTrigger.SetActive(false);
        gameMenu.levelNumber = Label("LevelNumber", gameMenu.transform, 0, 300);
        Button("RestartButton", gameMenu.transform, 0, 100, gameMenu, "OnClickRestartButton", null, 300, 100);
        Button("SkipButton", gameMenu.transform, 0, -50, gameMenu, "OnClickSkipButton", null, 300, 100);
        Button("HomeButton", gameMenu.transform, 0, -200, gameMenu, "OnClickHomeButton", null, 300, 100);
        gameMenu.animation = Move(gameMenu.gameObject, "Show", Vector2.zero, gameMenu, "OnShowed");
        Move(gameMenu.gameObject, "Hide", new Vector2(0, -Height), gameMenu, "OnHided");

        var keyboard = panel.keyboard = Node("Keyboard", panel.transform, 0, 0, 500, 700).AddComponent<Keyboard>();
        keyboard.canvasGroup = keyboard.gameObject.AddComponent<CanvasGroup>();
        Set(keyboard, "dial", Label("Dial", keyboard.transform, 0, 280, "_"));
        keyboard.clickAudio = Audio(keyboard.gameObject, "click"); keyboard.errorAudio = Audio(keyboard.gameObject, "error");
        keyboard.successAudio = Audio(keyboard.gameObject, "success"); keyboard.fadeInAudio = Audio(keyboard.gameObject, "fadeIn");
        keyboard.fadeOutAudio = Audio(keyboard.gameObject, "fadeOut");
        for (int d = 0; d <= 9; d++)
            Button("Key" + d, keyboard.transform, d == 0 ? 0 : -150 + (d - 1) % 3 * 150, d == 0 ? -210 : 150 - (d - 1) / 3 * 120, keyboard, "Press", d, 120, 100);
        Button("Backspace", keyboard.transform, 150, -210, keyboard, "Backspace", null, 120, 100);
        Button("Hide", keyboard.transform, -150, -210, keyboard, "OnClickButtonHide", null, 120, 100);
        keyboard.gameObject.SetActive(false);
        gameMenu.transform.SetAsLastSibling(); // the game menu opens above the keypad

        help.transform.SetAsLastSibling();
        Button("SkipButton", help.transform, 0, 0, help, "OnClickSkipButton", null, 300, 100);
        Button("BackButton", help.transform, -275, 500, help, "OnClickBackButton", null, 80, 80);
        Links(help, -400);
        help.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
    }

    static void Dialogs(DialogPanel panel) {
        var custom = panel.customDialog = Node("CustomDialog", panel.transform, 0, 0, Width, Height).AddComponent<CustomDialog>();
        custom.headerText = Label("Header", custom.transform, 0, 200);
        custom.descText = Label("Description", custom.transform, 0, 100);
        custom.button1 = (RectTransform)Button("Button1", custom.transform, -120, -150, custom, "OnClickButton1", null, 200, 80).transform;
        custom.button2 = (RectTransform)Button("Button2", custom.transform, 120, -150, custom, "OnClickButton2", null, 200, 80).transform;
        custom.button1Text = Label("Text", custom.button1, 0, 0);
        custom.button2Text = Label("Text", custom.button2, 0, 0);
        custom.moreGamesGroup = (RectTransform)Node("MoreGamesGroup", custom.transform, 0, -300, 400, 100).transform;

        var rateUs = panel.rateUsDialog = Node("RateUsDialog", panel.transform, 0, 0, Width, Height).AddComponent<RateUsDialog>();
        Button("YesButton", rateUs.transform, -120, -100, rateUs, "OnClickYesButton");
        Button("NoButton", rateUs.transform, 120, -100, rateUs, "OnClickNoButton");
        Button("BackButton", rateUs.transform, -275, 500, rateUs, "OnClickBackButton", null, 80, 80);
        Links(rateUs, -400);

        var settings = panel.settingsDialog = Node("SettingsDialog", panel.transform, 0, 0, Width, Height).AddComponent<SettingsDialog>();
        settings.soundValue = Label("SoundValue", Button("SoundButton", settings.transform, 0, 0, settings, "OnClickSoundButton", null, 200, 100).transform, 0, 0);
        Button("BackButton", settings.transform, -275, 500, settings, "OnClickBackButton", null, 80, 80);

        var exit = panel.exitDialog = Node("ExitDialog", panel.transform, 0, 0, Width, Height).AddComponent<ExitDialog>();
        Button("ExitButton", exit.transform, 0, 0, exit, "OnClickExitButton", null, 200, 100);
        Button("BackButton", exit.transform, -275, 500, exit, "OnClickBackButton", null, 80, 80);
        Links(exit, -400);
        foreach (Transform dialog in panel.transform) dialog.gameObject.SetActive(false);
    }

    /// <summary>The social and sister-game link buttons of a dialog or panel, for the handlers it has.</summary>
    static void Links(MonoBehaviour owner, float y) {
        string[] names = { "Fb", "Vk", "Gp", "Tw", "DS1", "DS2" };
        for (int i = 0; i < names.Length; i++)
            if (owner.GetType().GetMethod("OnClick" + names[i] + "Button") != null)
                Button(names[i] + "Button", owner.transform, -250 + i * 100, y, owner, "OnClick" + names[i] + "Button", null, 80, 80);
    }

    /// <summary>In the editor a level is opened in the scene: its stage under PanelLevels, the exit under Objects.</summary>
    static void EditLevel(GameScene game, int levelId) {
        game.levelPanel.anchoredPosition = new Vector2(0, 125); // where the level is edited, on screen
        var stage = Stage((levelId - 1) / 10 + 1);
        stage.transform.SetParent(game.levelPanel, false);
        Level(levelId).transform.SetParent(stage.transform, false);
        var objects = Node("Objects", game.levelPanel, 0, 0, Width, 900, false);
        var exit = Exit();
        exit.transform.SetParent(objects.transform, false);
        exit.SetActive(false);
    }

    static GameObject Exit() {
        var root = Node("ExitObject", null, 0, 0, Width, 900, false);
        var controller = root.AddComponent<ExitController>();
        controller.exit = Node("Exit", root.transform, 0, 0, Width, 900);
        controller.exit.transform.localScale = Vector3.one * 0.5f;
        controller.exitAnimation = Anim(controller.exit, "", DOTweenAnimationType.Scale, 0.3f);
        controller.exitAnimation.endValueFloat = 1;
        Button("NextButton", controller.exit.transform, 0, -300, controller, "OnClickNext", null, 200, 100);
        return root;
    }

    static GameObject Stage(int id) {
        var root = Node("Stage_0" + id, null, 0, 0, Width, 900, false);
        var stage = root.AddComponent<StageController>();
        stage.stageId = id;
        stage.bgSound = Clip("Stage_0" + id + "_bg", 30);
        root.AddComponent<AudioSource>().clip = Clip("doors", 1);
        root.AddComponent<Animator>().AddEvent("open", 0, "OnExitOpened", 1);
        stage.door1 = Node("Door1", root.transform, -75, 0, 150, 300);
        stage.door2 = Node("Door2", root.transform, 75, 0, 150, 300);
        stage.exitTrigger = Button("ExitTrigger", root.transform, 0, 0, stage, "OnClickExitTrigger", null, 300, 300);
        var key = stage.exitTrigger.AddComponent<DeprecEntityListener>();
        key.removeFromInventory = true;
        key.onAction.AddPersistentCall(stage, "OnClickExitTrigger");
        key.enabled = false;
        return root;
    }

    static GameObject Level(int id) {
        var root = Node($"Level_{id:000}", null, 0, 0, Width, 900, false);
        root.AddComponent<LevelController>().levelId = id;
        return root;
    }

    static Transform Canvas(string name) {
        var go = Node(name, null, 0, 0, Width, Height, false);
        go.AddComponent<Canvas>();
        go.transform.localScale = Vector3.one * 0.01f;
        return go.transform;
    }

    static T SceneNode<T>(string name, Transform parent, bool touchable) where T : Scene {
        var go = Node(name, parent, 0, 0, Width, Height, false);
        go.AddComponent<CanvasGroup>().blocksRaycasts = touchable;
        go.SetActive(touchable);
        return go.AddComponent<T>();
    }

    static GameObject Node(string name, Transform parent, float x, float y, float w, float h, bool image = true) {
        var go = new GameObject(name, typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        if (parent) rect.SetParent(parent, false);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        // Unity's Sprite has no public constructor and is made with Sprite.Create from a texture.
        // Here a sprite is built from just a name and a size.
        if (image) go.AddComponent<Image>().sprite = new Sprite(name, w, h);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "") {
        var label = Node(name, parent, x, y, 200, 50, false).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, float x, float y, Object target, string method, object arg = null, float w = 120, float h = 80) {
        var go = Node(name, parent, x, y, w, h);
        // Unity's EventTrigger keeps a list of entries and has no Add method. Here Add takes an
        // event type, a target, a method name and an optional argument, and returns the trigger so
        // calls can chain, as the scroll's drag events do.
        go.AddComponent<EventTrigger>().Add(EventTriggerType.PointerClick, target, method, arg);
        return go;
    }

    static DOTweenAnimation Anim(GameObject go, string id, DOTweenAnimationType type, float duration, Object target = null, string method = null) {
        var anim = go.AddComponent<DOTweenAnimation>();
        anim.id = id;
        anim.animationType = type;
        anim.duration = duration;
        anim.easeType = Ease.Linear;
        anim.autoPlay = false;
        anim.autoKill = false;
        if (target) {
            anim.hasOnComplete = true;
            // Unity's UnityEvent offers no public way to add persistent calls at run time;
            // AddListener adds only non-persistent ones. Here the call is added as persistent,
            // like one saved in a scene.
            anim.onComplete.AddPersistentCall(target, method);
        }
        return anim;
    }

    static DOTweenAnimation Fade(GameObject go, string id, float alpha, Object target, string method, float duration = 0.3f) {
        var anim = Anim(go, id, DOTweenAnimationType.Fade, duration, target, method);
        anim.endValueFloat = alpha;
        return anim;
    }

    static DOTweenAnimation Move(GameObject go, string id, Vector2 to, Object target, string method) {
        var anim = Anim(go, id, DOTweenAnimationType.Move, 0.4f, target, method);
        anim.endValueV3 = to;
        return anim;
    }

    /// <summary>
    /// Unity's AudioClip has no public constructor and is made with AudioClip.Create from sample
    /// data. Here a clip is built from a name and a length only.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.2f) => new AudioClip(name, length);

    static AudioSource Audio(GameObject go, string clip) {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(clip);
        return source;
    }

    /// <summary>Sets a private serialized field, as the scene file does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

} // namespace Host
