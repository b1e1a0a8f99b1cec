/*
 * Plays the whole game through GameHost commands. "tap" with an object name taps that object,
 * "tap" alone taps the screen, "wait" advances the given seconds, and "pause" and "resume" set
 * Time.timeScale to 0 and back to 1. The tests read the shown scene, active objects, labels and
 * the sound lines in GameHost.Output. The Round helper at the end reaches GameSubscene's private
 * block queue and timer bar. Static settings such as Application.systemLanguage and Random's seed
 * are set before a start and, where other tests depend on them, restored afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartTeachesTheGameThenRemembersIt()
    {
        // With the tutorial not yet done, the game starts in the tutorial, where Play stays
        // disabled until the first screen tap.
        GameHost.Start(tutorialDone: false);
        UIButton play = GameHost.Find("PlayButton").GetComponent<UIButton>();
        Assert.False(play.isEnabled);
        GameHost.Do("tap");
        Assert.True(play.isEnabled);
        GameHost.Do("tap PlayButton");
        // Stage 2 replaces stage 1 after Play is tapped.
        Assert.True(GameHost.Find("Stage2").activeSelf && !GameHost.Find("Stage1").activeSelf);
        GameHost.Do("tap EasyButton");
        GameObject stage = GameHost.Find("Stage3");
        // Easy opens stage 3 with a fresh column and the first chat bubble, and each screen tap
        // advances the bubble.
        AssertFreshColumn(stage);
        Assert.Equal("ChatBubble1", Bubble(stage));
        GameHost.Do("tap");
        Assert.Equal("ChatBubble2", Bubble(stage));
        GameHost.Do("tap");
        Assert.Equal("ChatBubble3", Bubble(stage));
        Assert.True(GameHost.Find("LeftFinger").activeSelf);
        // The column starts RRB, so two right red taps remove two blocks and leave eight, with the
        // blue block now at the bottom; this moves the hint finger from left to right.
        GameHost.Do("tap Button_Red", "tap Button_Red");
        Assert.Equal(8, Column(stage).Count);
        Assert.True(GameHost.Find("RightFinger").activeSelf && !GameHost.Find("LeftFinger").activeSelf);
        Transform blue = Column(stage)[0], chick = GameHost.Find("PokingChick").transform;
        // Red on the blue bottom block is wrong: the block slides left past -100, and the chick
        // leaves its rest position at (-365, -128.5).
        GameHost.Do("tap Button_Red");
        Assert.True(blue.localPosition.x < -100 && !chick.localPosition.Equals(new Vector3(-365, -128.5f, 0)));
        // After a second the tutorial shows bubble 3a and rebuilds the column.
        GameHost.Do("wait 1");
        Assert.Equal("ChatBubble3a", Bubble(stage));
        AssertFreshColumn(stage);
        // The first tap closes bubble 3a; then Red, Red, Blue, Red match the column's RRBR, which
        // brings up bubble 4.
        GameHost.Do("tap", "tap Button_Red", "tap Button_Red", "tap Button_Blue", "tap Button_Red");
        Assert.Equal("ChatBubble4", Bubble(stage));
        // Bubbles 5 to 10 then follow, one per screen tap.
        for (int i = 5; i <= 10; i++)
        {
            GameHost.Do("tap");
            Assert.Equal("ChatBubble" + i, Bubble(stage));
        }
        // The last tap ends the tutorial: the mark is stored and the menu opens, and a restart
        // goes straight to the menu.
        GameHost.Do("tap", "wait 1.5");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_finished", 0));
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        GameHost.Restart();
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[exception]"));
    }

    /// <summary>
    /// Joins the names of the stage's active ChatBubble children, so a single name means exactly
    /// one bubble is showing.
    /// </summary>
    static string Bubble(GameObject stage) =>
        string.Join(",", stage.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.StartsWith("ChatBubble")).Select(t => t.name));

    /// <summary>
    /// Returns the active children carrying a DroppableBlock, sorted bottom to top; removed blocks
    /// are inactive, so they drop out of the list.
    /// </summary>
    static List<Transform> Column(GameObject stage) => stage.transform.Cast<Transform>()
        .Where(t => t.gameObject.activeSelf && t.GetComponent<DroppableBlock>() != null).OrderBy(t => t.localPosition.y).ToList();

    static void AssertFreshColumn(GameObject stage)
    {
        List<Transform> column = Column(stage);
        // Expects ten blocks 220 apart starting at -80: -80, 140, 360 and so on up to 1900.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => -80f + 220 * i), column.Select(t => t.localPosition.y));
        // Takes the first letter of each colour name, bottom to top: R for RED, B for BLUE.
        Assert.Equal("RRBRRBRRBR", string.Concat(column.Select(t => t.GetComponent<DroppableBlock>().ColorType.ToString()[0])));
    }

    [Fact]
    public void SecondStartOpensTheMenuWithTheCommunityButtonOnItOnly()
    {
        GameHost.Start();
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        // The community button is on the menu, gone on the difficulty scene, and back when the
        // menu returns.
        Assert.NotNull(GameObject.Find("IxdalorCommunityButton"));
        GameHost.Do("tap PlayButton", "wait 1");
        Assert.Equal("DifficultySubScene(Clone)", GameHost.Scene.name);
        Assert.Null(GameObject.Find("IxdalorCommunityButton"));
        GameHost.Do("tap MenuButton", "wait 1");
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        Assert.NotNull(GameObject.Find("IxdalorCommunityButton"));
    }

    [Fact]
    public void SceneChangesGoOnWhenTheCanvasHasNoCommunityButton()
    {
        GameHost.Start();
        // With the button removed, scene changes still go on through to the game scene.
        Object.DestroyImmediate(GameObject.Find("IxdalorCommunityButton"));
        GameHost.Do("tap PlayButton", "wait 1");
        Assert.Equal("DifficultySubScene(Clone)", GameHost.Scene.name);
        GameHost.Do("tap EasyButton", "wait 1");
        Assert.Equal("GameSubScene(Clone)", GameHost.Scene.name);
    }

    [Fact]
    public void EachLevelPlaysWithItsOwnColourButtons()
    {
        string[] levels = { "Easy", "Normal", "Hard", "Hell", "Ghost" };
        for (int i = 0; i < levels.Length; i++)
        {
            GameHost.Start();
            Round.Play(levels[i]);
            // Only the chosen level's input controller is active. Level i has i + 2 colour buttons
            // (2 on Easy, 6 on Ghost), and its blocks use only colour values below i + 2.
            Assert.Equal(levels.Select(l => l == levels[i]), levels.Select(l => GameHost.Find("InputController_" + l).activeSelf));
            Assert.Equal(i + 2, GameHost.Find("InputController_" + levels[i]).transform.childCount);
            Assert.All(Round.Blocks, b => Assert.True((int)b.ColorType < i + 2));
        }
    }

    [Fact]
    public void RoundScoresRefillsAndEndsWhenTheBarEmpties()
    {
        GameHost.Start();
        Round.Play("Easy");
        Assert.Contains(GameHost.Output, l => l.StartsWith("[sound] se_game_start"));
        GameHost.Do("wait 1");
        // After one second of drain the bar stands at -498.
        Assert.Equal(-498f, Round.BarY);
        Round.Hit();
        float y = Round.BarY;
        // This is the block the next hit removes.
        DroppableBlock bottom = Round.Blocks.Peek();
        Round.Hit();
        Assert.Equal("2", GameHost.Label("ScoreLabel"));
        Assert.Equal(y + 40 - 8 * 130f / 30, Round.BarY, 1); // refilled by 40, less the command's 8 frames of drain
        Assert.False(bottom.gameObject.activeSelf);
        // The hit block is hidden and moved off to the side at x 900.
        Assert.Equal(900f, bottom.transform.localPosition.x);
        Assert.Equal(1460f, Round.Blocks.Last().transform.localPosition.y);
        TweenColor flash = GameHost.Find("bar").GetComponent<TweenColor>();
        // Left alone, the bar sinks to -650 between 1 and 1.5 seconds later, and only then does
        // its TweenColor start flashing.
        GameHost.Do("wait 1");
        Assert.False(Round.BarY <= -650 || flash.enabled);
        GameHost.Do("wait 0.5");
        Assert.True(Round.BarY <= -650 && flash.enabled);
        // Within 4 more seconds the bar runs out: the timeout sound plays and the result scene
        // opens.
        GameHost.Do("wait 4");
        Assert.Contains(GameHost.Output, l => l.StartsWith("[sound] se_timeout"));
        Assert.Equal("ResultSubScene(Clone)", GameHost.Scene.name);
    }

    [Fact]
    public void ResultShowsLevelLastAndBestAndOffersRetry()
    {
        GameHost.Start();
        Round.Play("Normal");
        Round.Hit();
        Round.Hit();
        // A wrong colour ends the round at once, with the die sound.
        Round.Hit(false);
        Assert.Contains(GameHost.Output, l => l.StartsWith("[sound] se_die"));
        GameHost.Do("wait 2");
        // The result shows the level, this round's score and the best score for that level.
        Assert.Equal(new[] { "Normal", "Score: 2", "Best: 2" }, ResultTexts());
        // Retry starts the same level again, and the lower score of 1 leaves the best at 2.
        GameHost.Do("tap RetryButton", "wait 1.5");
        Assert.True(GameHost.Find("InputController_Normal").activeSelf);
        Round.Hit();
        Round.Hit(false);
        GameHost.Do("wait 2");
        Assert.Equal(new[] { "Normal", "Score: 1", "Best: 2" }, ResultTexts());
        GameHost.Do("tap MenuButton", "wait 1");
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[exception]"));
    }

    static string[] ResultTexts() =>
        new[] { "DifficultyLabel", "LastGameScoreLabel", "BestScoreLabel" }.Select(GameHost.Label).ToArray();

    [Fact]
    public void SettingsSwitchSoundAtOnceAndForTheNextStart()
    {
        GameHost.Start();
        GameHost.Do("tap SettingsButton", "wait 1");
        // Both switches show ON at first, and the Music switch turns the main theme off and back
        // on at once.
        Assert.Equal(new[] { "ON", "ON" }, Switches());
        GameHost.Do("tap MusicOnOffButton");
        Assert.Equal(new[] { "OFF", "ON" }, Switches());
        Assert.Equal("[sound] stop bgm_main", GameHost.Output.Last());
        GameHost.Do("tap MusicOnOffButton");
        Assert.StartsWith("[sound] bgm_main", GameHost.Output.Last());
        GameHost.Do("tap MusicOnOffButton", "tap SoundEffectOnOffButton");
        Assert.Equal(new[] { "OFF", "OFF" }, Switches());
        // With effects off, NGUI's sound volume is 0.
        Assert.Equal(0f, NGUITools.soundVolume);
        GameHost.Do("tap MenuButton", "wait 1");
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        // Both settings stay off after a restart, so a round prints no sound lines at all.
        GameHost.Restart();
        Round.Play("Easy");
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[sound]"));
    }

    static string[] Switches() => new[] { "Music", "SoundEffect" }
        .Select(s => GameHost.Find(s + "OnOffButton").transform.Find("Label").GetComponent<UILabel>().text).ToArray();

    [Fact]
    public void MusicModeRoundPlaysTheTuneOnHits()
    {
        GameHost.Start();
        GameHost.Do("tap PlayButton", "wait 1");
        Random.InitState(29); // draws MUSIC_MODE_TARGET for Easy
        GameHost.Do("tap EasyButton", "wait 1.5");
        Round.Hit();
        Round.Hit();
        Round.Hit();
        // Three hits play six piano notes, two per hit, at the printed pitches.
        Assert.Equal(new[] { "1.26", "0.63", "1.26", "0.79", "1.89", "0.63" }, Notes());
        // Channel0 is left at pitch 2^(11/12), about 1.888, compared to three decimals.
        Assert.Equal(Mathf.Pow(2, 11 / 12f), GameHost.Find("Channel0").GetComponent<AudioSource>().pitch, 3);
        Round.Hit(false);
        GameHost.Do("wait 2");
        // Seed 0 does not pick music mode, so the retry's hits add no notes to the six already in
        // the output.
        Random.InitState(0); // misses it
        GameHost.Do("tap RetryButton", "wait 1.5");
        Round.Hit();
        Round.Hit();
        Assert.Equal(6, Notes().Length);
    }

    /// <summary>
    /// The pitch's four characters start right after the 36-character prefix.
    /// </summary>
    static string[] Notes() => GameHost.Output.Where(l => l.StartsWith("[sound] piano_c (volume 1.00, pitch "))
        .Select(l => l.Substring(36, 4)).ToArray();

    [Fact]
    public void ResultTextsAndFontFollowTheSystemLanguage()
    {
        var cases = new[]
        {
            (SystemLanguage.Japanese, "JapaneseFont", new[] { "かんたん", "スコア：0", "ベスト：0" }),
            (SystemLanguage.Chinese, "ChineseFont", new[] { "简单", "得分：0", "最高分：0" }),
            (SystemLanguage.French, "EnglishFont", new[] { "Easy", "Score: 0", "Best: 0" }),
        };
        // The language is static, so it is set back to English even if a case fails.
        try
        {
            foreach (var (language, font, texts) in cases)
            {
                // The language is set before the start so the game picks its texts and font from
                // it; French has no texts of its own here and falls back to English.
                Application.systemLanguage = language;
                GameHost.Start();
                Round.Play("Easy");
                Round.Hit(false);
                GameHost.Do("wait 2");
                Assert.Equal(texts, ResultTexts());
                // The font is read from the DefaultFont prefab's replacement.
                Assert.Equal(font, Resources.Load<GameObject>("Prefab/DefaultFont").GetComponent<UIFont>().replacement.name);
            }
        }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void MenuChickHopsAndThrowsAFadingSound()
    {
        GameHost.Start();
        Transform chick = GameHost.Find("Chick").transform;
        // The tap makes the chick hop and adds a ChickSound child that fades as it rises.
        GameHost.Do("tap Chick");
        Transform sound = chick.Find("ChickSound(Clone)");
        float alpha = sound.GetComponent<UISprite>().alpha, y = sound.localPosition.y;
        Assert.NotEqual(-330f, chick.localPosition.y);
        Assert.InRange(alpha, 0.01f, 0.99f);
        // After half a second the chick is back at -330, and the sound is fully faded and higher
        // than where it started.
        GameHost.Do("wait 0.5");
        Assert.Equal(-330f, chick.localPosition.y);
        Assert.Equal(0f, sound.GetComponent<UISprite>().alpha);
        Assert.True(sound.localPosition.y > y);
    }

    [Fact]
    public void PauseFreezesTheRound()
    {
        GameHost.Start();
        Round.Play("Easy");
        Round.Hit();
        // Pausing sets Time.timeScale to 0, so a second of waiting changes neither the bar's
        // position nor its colour; resume sets the scale back to 1 and both move on.
        GameHost.Do("wait 1.5", "pause");
        UI2DSprite bar = GameHost.Find("bar").GetComponent<UI2DSprite>();
        var frozen = (Round.BarY, bar.color);
        GameHost.Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(frozen, (Round.BarY, bar.color));
        GameHost.Do("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Round.BarY < frozen.Item1 && !bar.color.Equals(frozen.Item2));
    }
}

/// <summary>Plays a round through the example's commands.</summary>
static class Round
{
    /// <summary>
    /// The current scene's GameSubscene, valid only while a round is showing.
    /// </summary>
    public static GameSubscene Game => GameHost.Scene.GetComponent<GameSubscene>();
    /// <summary>
    /// The private block queue, read by reflection; Peek gives the bottom block.
    /// </summary>
    public static Queue<DroppableBlock> Blocks => (Queue<DroppableBlock>)GameHost.Field(Game, "m_DroppableBlocksQueue");
    public static float BarY => ((Vector2)GameHost.Field(Game, "m_TimerBarPos")).y;

    /// <summary>
    /// Goes from the menu into the level's round, waiting out both transitions.
    /// </summary>
    public static void Play(string level) => GameHost.Do("tap PlayButton", "wait 1", "tap " + level + "Button", "wait 1.5");

    /// <summary>Taps the bottom block's colour, or a wrong one.</summary>
    public static void Hit(bool right = true)
    {
        BlockColor bottom = Blocks.Peek().ColorType;
        // The wrong colour is BLUE for a red bottom block and RED for any other.
        string colour = (right ? bottom : bottom == BlockColor.RED ? BlockColor.BLUE : BlockColor.RED).ToString();
        // Turns RED into "Red" to form the button name, as in Button_Red.
        GameHost.Do("tap Button_" + colour[0] + colour.Substring(1).ToLower());
    }
}
