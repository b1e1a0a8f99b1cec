// What Unity's editor-made scenes and prefabs would hold: only the objects, names and wiring that the
// game's scripts look up. Art and sounds are blank placeholders (a sprite or clip is just its name).
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using Calnevan.HitTower.UI;
using Calnevan.HitTower.View;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Index i gives the ranking tab at x = -280 + i*140, the difficulty button at y = 300 - i*120
    /// and i + 2 colour buttons, so Easy has 2 and Ghost 6. Only Easy's loading animation starts
    /// active. Handler names are built from these words, e.g. "OnHellTabClicked", and must match
    /// the scripts' method names exactly.
    /// </summary>
    private static readonly string[] LEVELS = { "Easy", "Normal", "Hard", "Hell", "Ghost" };
    /// <summary>
    /// Set on the first call, so later calls return at once and nothing is built or registered
    /// twice.
    /// </summary>
    private static bool s_Registered;

    /// <summary>Registers the prefabs with Resources and the two scenes with the player (once).</summary>
    public static void Register()
    {
        if (s_Registered) return;
        s_Registered = true;
        // BuildPrefabs is handed to UnityPlayer.Asset rather than called here. A GameObject made
        // while UnityPlayer.s_BuildingAssets is above zero is an asset. Assets stay out of the
        // live object list, so GameObject.Find and FindObjectsOfType never see them. Their
        // components are not woken when added.
        UnityPlayer.Asset(BuildPrefabs);
        // InitScene holds only a director. Its object is active, so AddComponent wakes the
        // InitSceneDirector as soon as it is added.
        UnityPlayer.RegisterScene("InitScene", () => new GameObject("InitSceneDirector").AddComponent<InitSceneDirector>());
        UnityPlayer.RegisterScene("GameScene", BuildGameScene);
    }

    private static void BuildGameScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject canvas = new GameObject("Canvas");
        // A UnityEngine.UI.Button, so Program.Tap invokes its onClick; no listeners are added
        // here. It sits under Canvas rather than the SubSceneManager, which is why Program.Screen
        // prints it separately.
        Child(canvas, "IxdalorCommunityButton", 300, 580).AddComponent<UnityEngine.UI.Button>();
        // Built inactive and then woken, as a scene's objects are loaded before their Awake.
        GameObject director = new GameObject("SceneDirector");
        director.SetActive(false);
        // The music source and its clip are attached while the object is inactive, so
        // BackgroundMusic is already set when SetActive(true) wakes the director's components.
        AudioSource music = director.AddComponent<AudioSource>();
        music.clip = new AudioClip("bgm_main");
        director.AddComponent<InitSceneDirector>().BackgroundMusic = music;
        // AddComponent wakes a component at once on an active object. So SubSceneManager wakes
        // here, before the director's components, which wake only when the next line activates
        // their object.
        new GameObject("SubSceneManager").AddComponent<SubSceneManager>();
        director.SetActive(true);
    }

    private static bool BuildPrefabs()
    {
        // Each font is its own prefab carrying one UIFont. Program.Screen loads DefaultFont and
        // prints the name of its replacement, or "none".
        foreach (string font in new[] { "DefaultFont", "EnglishFont", "ChineseFont", "JapaneseFont" })
        {
            Resources.Register("Prefab/" + font, new GameObject(font).AddComponent<UIFont>().gameObject);
        }
        // Named, so Program.Screen prints "rank_default" rather than "64x64" wherever a record
        // shows it.
        Texture2D rankDefault = new Texture2D(64, 64);
        rankDefault.name = "rank_default";
        Resources.Register("Materials/rank_default", rankDefault);
        Resources.Register("Prefab/RankingRecord", RankingRecord());
        // One block template is shared: the game and tutorial sub-scenes both receive it as
        // m_Block.
        GameObject block = Block();
        BuildMenu();
        BuildRanking();
        BuildDifficulty();
        BuildGame(block);
        BuildResult();
        BuildSettings();
        BuildTutorial(block);
        return true;
    }

    /// <summary>
    /// Each sub-scene is a root prefab under Prefab/SubScenePrefabs/, with its sceneID taken from
    /// Constants. Its TweenPosition and TweenRotation start disabled because a UITweener advances
    /// in every Update while enabled.
    /// </summary>
    private static T SubScene<T>(string name, int sceneID) where T : SubSceneObject
    {
        GameObject go = new GameObject(name);
        T scene = go.AddComponent<T>();
        scene.sceneID = sceneID;
        go.AddComponent<TweenPosition>().enabled = false;
        go.AddComponent<TweenRotation>().enabled = false;
        Resources.Register("Prefab/SubScenePrefabs/" + name, go);
        return scene;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent, and world
    /// positions are the sums up the hierarchy. An inactive child hides its whole subtree from
    /// Program's Find and Describe.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    private static GameObject Sprite(GameObject parent, string name, string sprite, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = Child(parent, name, x, y, active);
        go.AddComponent<UISprite>().spriteName = sprite;
        return go;
    }

    private static UILabel Label(GameObject parent, string name, float x, float y)
    {
        return Child(parent, name, x, y).AddComponent<UILabel>();
    }

    /// <summary>
    /// normalSprite repeats the sprite name. The handler is referred to by name, not bound here: on
    /// the first click, EventDelegate looks for a parameterless method of that name on target or
    /// its base types.
    /// </summary>
    private static UIButton Button(GameObject parent, string name, string sprite, float x, float y, MonoBehaviour target, string method)
    {
        UIButton button = Sprite(parent, name, sprite, x, y).AddComponent<UIButton>();
        button.normalSprite = sprite;
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    /// <summary>The colour buttons, left to right in BlockColor order, each a tap target.</summary>
    private static GameObject ColourButtons(GameObject parent, string name, int count, bool active)
    {
        string[] colours = { "Red", "Blue", "Yellow", "Green", "Orange", "Purple" };
        GameObject controller = Child(parent, name, 0, -700, active);
        // colours has six entries, so count may not exceed six.
        for (int i = 0; i < count; i++)
        {
            // Buttons are 180 apart and centred on the controller: x = (i - (count - 1) / 2) *
            // 180. Two buttons sit at -90 and 90, three at -180, 0 and 180. The tutorial's fingers
            // at -90 and 90 line up with its two Easy buttons.
            GameObject button = Sprite(controller, "Button_" + colours[i], "btn_" + colours[i].ToLower(), (i - (count - 1) / 2f) * 180, 0);
            // The BoxCollider2D makes each button a tap target. Program.Tap touches its world
            // position: the parent's position plus the controller's (0, -700) plus this button's
            // x.
            button.AddComponent<BoxCollider2D>().size = new Vector2(160, 160);
        }
        return controller;
    }

    private static PokingChick Chick(GameObject parent, bool kinematic)
    {
        GameObject go = Sprite(parent, "PokingChick", "chick", -365, -128.5f);
        PokingChick chick = go.AddComponent<PokingChick>();
        chick.m_HitSound = new AudioClip("se_hit");
        chick.m_DieSound = new AudioClip("se_die");
        chick.m_TimeOutSound = new AudioClip("se_timeout");
        // The Rigidbody is kinematic in the game sub-scene and not in the tutorial, as the two
        // callers pass.
        go.AddComponent<Rigidbody>().isKinematic = kinematic;
        // The head's peck runs from (20, -15) to the default (0, 0) in 0.15 s and stays disabled
        // until started.
        TweenPosition peck = Sprite(go, "head", "chick_head").AddComponent<TweenPosition>();
        peck.from = new Vector3(20, -15, 0);
        peck.duration = 0.15f;
        peck.enabled = false;
        return chick;
    }

    private static GameObject Block()
    {
        // The template stays inactive. Its three parts have empty sprite names, so Program.Screen
        // folds them onto the Block's own line.
        GameObject block = new GameObject("Block");
        block.AddComponent<DroppableBlock>();
        block.AddComponent<TweenPosition>().enabled = false;
        foreach (string part in new[] { "BaseColor", "Face", "Eyes" }) Sprite(block, part, "");
        block.SetActive(false);
        return block;
    }

    private static GameObject RankingRecord()
    {
        // An inactive template for one ranking row, laid out left to right: rank at x -280,
        // thumbnail texture at -170 with its frame sprite hidden, name at 0, score at 250.
        GameObject record = new GameObject("RankingRecord");
        Label(record, "RankLabel", -280, 0);
        Child(record, "Thumbnail", -170, 0).AddComponent<UITexture>();
        Sprite(record, "ThumbnailFrame", "", -170, 0).GetComponent<UISprite>().enabled = false;
        Label(record, "NameLabel", 0, 0);
        Label(record, "ScoreLabel", 250, 0);
        record.SetActive(false);
        return record;
    }

    private static void BuildMenu()
    {
        MenuSubSceneObject menu = SubScene<MenuSubSceneObject>("MenuSubScene", Constants.SUBSCENE_MENU);
        GameObject go = menu.gameObject;
        Sprite(go, "Logo", "logo", 0, 450);
        Button(go, "PlayButton", "btn_play", 0, 100, menu, "OnPlayButtonClick");
        Button(go, "RankingButton", "btn_ranking", 0, -20, menu, "OnRankingButtonClick");
        Button(go, "SettingsButton", "btn_settings", 0, -140, menu, "OnSettingsButtonClick");
        Button(go, "EnquiryButton", "btn_enquiry", -200, -560, menu, "OnEnquiryButtonClick");
        Button(go, "LogoutButton", "btn_logout", 200, -560, menu, "OnLogoutButtonClick");
        GameObject chickGo = Sprite(go, "Chick", "chick", 0, -330);
        Chick chick = chickGo.AddComponent<Chick>();
        // The chick-sound prefab has no parent and is not registered with Resources. It can be
        // reached only through m_ChickSoundPrefab.
        GameObject sound = new GameObject("ChickSound");
        sound.AddComponent<ChickSound>();
        sound.AddComponent<UISprite>().spriteName = "sound_piyo";
        chick.m_ChickSoundPrefab = sound;
        // The hop runs from 80 units above the chick's resting place down to it (y -250 to -330)
        // in 0.3 s, and is disabled until played.
        TweenPosition hop = chickGo.AddComponent<TweenPosition>();
        hop.from = new Vector3(0, -250, 0);
        hop.to = new Vector3(0, -330, 0);
        hop.duration = 0.3f;
        hop.enabled = false;
        // The UIButton makes the chick a button for Program.Tap, which then runs OnChickClick.
        chickGo.AddComponent<UIButton>().onClick.Add(new EventDelegate(chick, "OnChickClick"));
    }

    private static void BuildRanking()
    {
        RankingSubSceneObject ranking = SubScene<RankingSubSceneObject>("RankingSubScene", Constants.SUBSCENE_RANKING);
        GameObject panel = Child(ranking.gameObject, "RankingPanel");
        RankingContentManager manager = panel.AddComponent<RankingContentManager>();
        for (int i = 0; i < LEVELS.Length; i++)
        {
            Button(panel, LEVELS[i] + "Tab", "tab_" + LEVELS[i].ToLower(), -280 + i * 140, 450, manager, "On" + LEVELS[i] + "TabClicked");
            GameObject content = Child(panel, "Content" + LEVELS[i]);
            // Each level's content has its own grid at y 300 and its own loading animation.
            Child(content, "ContentGrid", 0, 300).AddComponent<UIGrid>();
            Sprite(content, "LoadingAnimation", "loading", 0, 0, i == 0);
        }
        Button(ranking.gameObject, "MenuButton", "btn_menu", 0, -560, ranking, "OnMenuButtonClicked");
    }

    private static void BuildDifficulty()
    {
        DifficultySubSceneObject difficulty = SubScene<DifficultySubSceneObject>("DifficultySubScene", Constants.SUBSCENE_DIFFICULTY);
        for (int i = 0; i < LEVELS.Length; i++)
        {
            Button(difficulty.gameObject, LEVELS[i] + "Button", "btn_" + LEVELS[i].ToLower(), 0, 300 - i * 120, difficulty, "On" + LEVELS[i] + "ButtonClicked");
        }
        Button(difficulty.gameObject, "MenuButton", "btn_menu", 0, -560, difficulty, "OnMenuButtonClicked");
    }

    private static void BuildGame(GameObject block)
    {
        GameSubscene game = SubScene<GameSubscene>("GameSubScene", Constants.SUBSCENE_GAME);
        GameObject go = game.gameObject;
        game.m_GameStartSound = new AudioClip("se_game_start");
        game.m_Block = block;
        // Three audio channels, all starting with the piano_c clip.
        game.m_AudioSourceList = new AudioSource[3];
        for (int i = 0; i < 3; i++)
        {
            game.m_AudioSourceList[i] = Child(go, "Channel" + i).AddComponent<AudioSource>();
            game.m_AudioSourceList[i].clip = new AudioClip("piano_c");
        }
        Label(go, "ScoreLabel", 0, 560).text = "0";
        GameObject timer = Child(go, "TimerBar", -320, 0);
        timer.AddComponent<TimerBar>();
        // The bar sits two levels down, TimerBar > clip > bar, at y -498 inside clip.
        GameObject bar = Child(Child(timer, "clip"), "bar", 0, -498);
        bar.AddComponent<UI2DSprite>().color = new Color32(248, 167, 37, 255);
        // The flash ping-pongs between the bar's starting colour and red over 0.2 s each way. It
        // is built disabled, so the bar keeps its starting colour until the flash is enabled.
        TweenColor flash = bar.AddComponent<TweenColor>();
        flash.from = new Color32(248, 167, 37, 255);
        flash.to = new Color(1, 0, 0, 1);
        flash.style = UITweener.Style.PingPong;
        flash.duration = 0.2f;
        flash.enabled = false;
        // Five inactive controllers, one per level, with i + 2 buttons each; Ghost's six use every
        // colour.
        for (int i = 0; i < LEVELS.Length; i++) ColourButtons(go, "InputController_" + LEVELS[i], i + 2, false);
        Chick(go, true);
    }

    private static void BuildResult()
    {
        GameResultSubScene result = SubScene<GameResultSubScene>("ResultSubScene", Constants.SUBSCENE_RESULT);
        GameObject go = result.gameObject;
        Label(go, "DifficultyLabel", 0, 400);
        Label(go, "LastGameScoreLabel", 0, 250);
        Label(go, "BestScoreLabel", 0, 150);
        Button(go, "RetryButton", "btn_retry", -200, -300, result, "OnRetryButtonClicked");
        Button(go, "MenuButton", "btn_menu", 0, -300, result, "OnMenuButtonClicked");
        Button(go, "ShareButton", "btn_share", 200, -300, result, "OnShareButtonClicked");
    }

    private static void BuildSettings()
    {
        SettingsSubSceneObject settings = SubScene<SettingsSubSceneObject>("SettingsSubScene", Constants.SUBSCENE_SETTINGS);
        GameObject go = settings.gameObject;
        string[] switches = { "Music", "SoundEffect" };
        for (int i = 0; i < switches.Length; i++)
        {
            Sprite(go, switches[i] + "Icon", "icon_" + switches[i].ToLower(), -150, 200 - i * 200);
            // Switch rows are 200 apart: Music at y 200, SoundEffect at y 0. The switch object
            // itself carries the UIScrollBar, so tapping it flips the value and runs
            // OnOffButton.OnScrollChange; tapping its Foreground does not.
            GameObject onOff = Sprite(go, switches[i] + "OnOffButton", "btn_switch", 100, 200 - i * 200);
            OnOffButton button = onOff.AddComponent<OnOffButton>();
            onOff.AddComponent<UIScrollBar>().onChange.Add(new EventDelegate(button, "OnScrollChange"));
            GameObject foreground = Sprite(onOff, "Foreground", "btn_switch_off_deco");
            // This UIButton has no onClick handler, so Program.Tap on the Foreground runs nothing;
            // it only carries normalSprite.
            foreground.AddComponent<UIButton>().normalSprite = "btn_switch_off_deco";
            // The label starts as OFF, matching the scroll bar's starting value of 0.
            Label(onOff, "Label", 35, 0).text = "OFF";
        }
        Button(go, "MenuButton", "btn_menu", 0, -560, settings, "OnMenuButtonClicked");
    }

    private static void BuildTutorial(GameObject block)
    {
        TutorialSubSceneObject tutorial = SubScene<TutorialSubSceneObject>("TutorialSubScene", Constants.SUBSCENE_TUTORIAL);
        GameObject go = tutorial.gameObject;
        tutorial.m_Block = block;
        // All three stages and their bubbles start inactive. The colour buttons in Stage3 are
        // built active, so they show as soon as Stage3 is switched on.
        GameObject stage1 = Child(go, "Stage1", 0, 0, false);
        Sprite(stage1, "ChatBubble1", "chat_tutorial_1", 0, 300, false);
        Sprite(stage1, "ChatBubble2", "chat_tutorial_2", 0, 300, false);
        Sprite(stage1, "Arrow", "arrow", 0, -100, false);
        Button(stage1, "PlayButton", "btn_play", 0, -250, tutorial, "OnPlayButtonClick");
        GameObject stage2 = Child(go, "Stage2", 0, 0, false);
        Sprite(stage2, "ChatBubble1", "chat_tutorial_difficulty", 0, 300, false);
        Button(stage2, "EasyButton", "btn_easy", 0, 0, tutorial, "OnEasyDifficultyButtonClick");
        GameObject stage3 = Child(go, "Stage3", 0, 0, false);
        // Bubble names follow this list, including "3a" between 3 and 4.
        foreach (string bubble in new[] { "1", "2", "3", "3a", "4", "5", "6", "7", "8", "9", "10" })
        {
            Sprite(stage3, "ChatBubble" + bubble, "chat_practice_" + bubble, 0, 500, false);
        }
        ColourButtons(stage3, "InputController_Easy", 2, true);
        tutorial.m_LeftFinger = Sprite(stage3, "LeftFinger", "finger", -90, -620, false);
        tutorial.m_RightFinger = Sprite(stage3, "RightFinger", "finger", 90, -620, false);
        // The tutorial chick is the one whose Rigidbody is not kinematic.
        tutorial.m_Chick = Chick(stage3, false);
    }
}
