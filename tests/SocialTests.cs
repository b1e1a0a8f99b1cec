/*
 * Runs the whole game against the fake Ixdalor platform. GameHost.Start(signedInAs:) starts the
 * game with an account signed in, GameHost.Restart starts it again over the kept PlayerPrefs, and
 * IxdalorPlatform adds boards and players. Boards are named "pokeblock" plus the difficulty index,
 * from 0 for Easy up to 4 for Ghost, and each holds one score per user. Results are read from
 * board entries, from PlayerPrefs keys such as best_score_easy, userId and tutorial_finished, from
 * the ranking rows in the scene, and from the lines written to GameHost.Output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using Calnevan.Social.Ixdalor;
using Ixdalor.UnitySDK;
using UnityEngine;
using Xunit;

/// <summary>The game with the Ixdalor service: sign-in and score sync, scores, the ranking and the SDK's dialogs.</summary>
public class SocialTests
{
    /// <summary>
    /// Matches one whole output line exactly, with the "[log] " prefix put in front of the given
    /// text.
    /// </summary>
    private static bool Logged(string line) => GameHost.Output.Contains("[log] " + line);

    /// <summary>
    /// Fails if any output line so far begins with "[exception]", so a test ends with it to catch
    /// exceptions reported anywhere in the run.
    /// </summary>
    private static void Clean() => Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[exception]"));

    /// <summary>The user's entry on board i, as the service answers it (a frame later).</summary>
    private static IxdalorLeaderboardTopScore Entry(int board, string id)
    {
        IxdalorLeaderboardTopScore entry = null;
        // The score arrives through the callback; the player runs for 0.1 seconds so the callback
        // can fire, and entry stays null if it does not.
        IxdalorPlatform.GetScore("pokeblock" + board, id, null, (error, score) => entry = score);
        UnityPlayer.Run(0.1f);
        return entry;
    }

    /// <summary>Menu → Easy: `hits` right colours, then a wrong one, then the result.</summary>
    private static void PlayEasy(int hits)
    {
        GameHost.Do("tap PlayButton", "wait 1.5", "tap EasyButton", "wait 1.5");
        // Makes hits + 1 taps. For i < hits the tapped colour matches the bottom block, and for i
        // == hits it is the other of red and blue. With hits = 2 and a red bottom each time, the
        // taps are Red, Red, then Blue.
        for (int i = 0; i <= hits; i++)
        {
            // The queue is read again before each tap, since every hit removes the bottom block.
            var blocks = (Queue<DroppableBlock>)GameHost.Field(GameHost.Scene.GetComponent<GameSubscene>(), "m_DroppableBlocksQueue");
            bool red = blocks.Peek().ColorType == BlockColor.RED;
            GameHost.Do("tap Button_" + (red == i < hits ? "Red" : "Blue"));
        }
        GameHost.Do("wait 2");
    }

    /// <summary>
    /// Returns the active rows of the level's ContentGrid in child order; rows not in use are
    /// inactive, so an empty ranking gives an empty array.
    /// </summary>
    private static Transform[] Rows(string level) => GameHost.Find("Content" + level).transform.Find("ContentGrid")
        .Cast<Transform>().Where(row => row.gameObject.activeSelf).ToArray();

    private static string Text(Transform row, string label) => row.Find(label).GetComponent<UILabel>().text;

    private static string Ranks(string level) => string.Join(",", Rows(level).Select(row => Text(row, "RankLabel")));

    /// <summary>
    /// True while the level's LoadingAnimation object is active.
    /// </summary>
    private static bool Loading(string level) => GameHost.Find("Content" + level).transform.Find("LoadingAnimation").gameObject.activeSelf;

    [Fact]
    public void SignInLogsInFetchesTheProfileAndSyncs_WithoutAccountPlaysOnSignedOut()
    {
        GameHost.Start(signedInAs: "u1");
        Assert.True(IxdalorPlatform.IsInitialized);
        Assert.Equal("u1", CalneVanIxdalorAPI.GetInstance().MyUserID);
        // The profile fetch logs the user's id and name.
        Assert.True(Logged("u1 u1_name"));
        Assert.Equal("u1", PlayerPrefs.GetString("userId", ""));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_finished", 0));   // set again after the new user's wipe
        for (int i = 0; i < 5; i++) Assert.Equal("u1", Entry(i, "u1").userId);   // 0 with 0 submits 0
        Clean();

        GameHost.Start();
        Assert.True(Logged("[Ixdalor] login failed: no account signed in"));
        Assert.Equal("", CalneVanIxdalorAPI.GetInstance().MyUserID);
        // After the failed login, Play still leads to the difficulty scene.
        GameHost.Do("tap PlayButton", "wait 1.5");
        Assert.Equal("DifficultySubScene(Clone)", GameHost.Scene.name);
        Clean();
    }

    [Fact]
    public void SyncOnLogin_SubmitsAHigherLocalBest_CopiesAHigherBoardBest_AnotherUserWipesThePrefsButKeepsTheTutorialMark()
    {
        GameHost.Start(signedInAs: "u1");
        // These are set after the first start, so the sync at the restart compares them: the local
        // Easy best of 7 beats the empty Easy board, and the Normal board's 12 beats the local 0.
        PlayerPrefs.SetFloat("best_score_easy", 7);
        IxdalorPlatform.AddPlayer("pokeblock1", "u1", "u1_name", 12);
        GameHost.Restart();
        Assert.Equal(7, Entry(0, "u1").value);
        Assert.Equal(7f, PlayerPrefs.GetFloat("best_score_easy", 0));
        Assert.Equal(12f, PlayerPrefs.GetFloat("best_score_normal", 0));
        Assert.Equal(12, Entry(1, "u1").value);

        // A different account signs in; its restart wipes u1's prefs but keeps the tutorial mark,
        // so the menu opens rather than the tutorial.
        IxdalorPlatform.SignIn("u2", "Bea");
        GameHost.Restart();
        Assert.Equal(0f, PlayerPrefs.GetFloat("best_score_easy", 0));
        Assert.Equal("u2", PlayerPrefs.GetString("userId", ""));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_finished", 0));
        Assert.Equal("u2", Entry(0, "u2").userId);
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        Clean();
    }

    [Fact]
    public void ANewBestGoesToItsDifficultysBoard_OnlyWhenSignedIn()
    {
        GameHost.Start(signedInAs: "u1");
        PlayEasy(2);
        // PlayEasy(2) scores 2, which goes to board 0 (Easy) only.
        Assert.Equal(2, Entry(0, "u1").value);
        Assert.Equal(0, Entry(1, "u1").value);
        Clean();

        GameHost.Start();
        PlayEasy(2);
        // Signed out, the new best is still kept in the prefs.
        Assert.Equal(2f, PlayerPrefs.GetFloat("best_score_easy", 0));
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[log] [Ixdalor] not logged in"));
        Clean();
    }

    [Fact]
    public void RankingShowsTheFiveRanksAroundThePlayerOnEachTab()
    {
        GameHost.Start(signedInAs: "u1");
        string png = Path.GetTempFileName();
        // An image file used as p7's picture; its size is checked below.
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR42mP4z8AAQQxwFgBB0gX7b/EWxwAAAABJRU5ErkJggg=="));
        // On the Easy board, p1 to p9 score 90 down to 10, so p7 has 30 and rank 7, and only p7
        // has a picture.
        for (int i = 1; i <= 9; i++) IxdalorPlatform.AddPlayer("pokeblock0", "p" + i, "P" + i, 100 - 10 * i, i == 7 ? png : "");
        IxdalorPlatform.AddPlayer("pokeblock0", "p10", "P10", 0);   // ties u1's 0, later: rank 11
        for (int i = 1; i <= 4; i++) IxdalorPlatform.AddPlayer("pokeblock1", "n" + i, "N", i <= 2 ? 5 : 0);   // u1 3rd of 5
        for (int i = 1; i <= 5; i++) IxdalorPlatform.AddPlayer("pokeblock2", "h" + i, "H", 5);   // u1 6th and last
        IxdalorPlatform.AddPlayer("pokeblock4", "g1", "G", 5);

        // u1 has 0 on Easy and ranks 10th, ahead of p10. Five ranks centred on 10 would be 8 to
        // 12, but rank 12 does not exist, so the window moves down to 7 to 11 and u1's row is the
        // fourth.
        GameHost.Do("tap RankingButton", "wait 2");
        Assert.False(Loading("Easy"));
        Assert.Equal("7,8,9,10,11", Ranks("Easy"));
        Transform[] rows = Rows("Easy");
        Assert.Equal(new[] { "P7", "30" }, new[] { Text(rows[0], "NameLabel"), Text(rows[0], "ScoreLabel") });
        Assert.Equal(new[] { "u1_name", "0" }, new[] { Text(rows[3], "NameLabel"), Text(rows[3], "ScoreLabel") });
        // p7's picture goes into the material's texture, while u1, who has no picture, gets the
        // rank_default texture.
        Texture shown = rows[0].Find("Thumbnail").GetComponent<UITexture>().material.mainTexture;
        Assert.Equal((3, 2), (shown.width, shown.height));
        Assert.Equal("rank_default", rows[3].Find("Thumbnail").GetComponent<UITexture>().mainTexture.name);
        // Easy's rows use frame lv1, and each tab further along adds one, up to lv5 for Ghost.
        Assert.All(rows, row => Assert.Equal("mak_rank_lv1", row.Find("ThumbnailFrame").GetComponent<UISprite>().spriteName));

        // Tapping the open tab again reloads it: the rows clear and the loading animation shows
        // until the answer comes.
        GameHost.Do("tap EasyTab");
        Assert.True(Loading("Easy"));
        Assert.Empty(Rows("Easy"));
        GameHost.Do("wait 2");
        Assert.False(Loading("Easy"));
        Assert.Equal("7,8,9,10,11", Ranks("Easy"));

        // Only the tab being loaded shows its animation.
        GameHost.Do("tap NormalTab");
        Assert.True(Loading("Normal"));
        Assert.False(Loading("Easy"));
        // Normal: rank 3 → 1–5; Hard: 2–6 (3–7 gives four rows, so one more a rank higher).
        string[] levels = { "Normal", "Hard", "Hell", "Ghost" }, ranks = { "1,2,3,4,5", "2,3,4,5,6", "1", "1,2" };
        for (int i = 0; i < 4; i++)
        {
            GameHost.Do("tap " + levels[i] + "Tab", "wait 2");
            Assert.Equal(ranks[i], Ranks(levels[i]));
            Assert.All(Rows(levels[i]), row => Assert.Equal("mak_rank_lv" + (i + 2), row.Find("ThumbnailFrame").GetComponent<UISprite>().spriteName));
        }
        // Switching tabs leaves the previous tab's grid empty.
        Assert.Empty(Rows("Easy"));
        GameHost.Do("tap MenuButton", "wait 1.5");
        Assert.Equal("MenuSubScene(Clone)", GameHost.Scene.name);
        Clean();
        File.Delete(png);

        GameHost.Start();
        // Drops the startup lines, which include the failed login's "[log] [Ixdalor]" line, so the
        // check below sees only the ranking visit.
        GameHost.Output.Clear();
        GameHost.Do("tap RankingButton", "wait 2", "tap EasyTab", "wait 2");
        Assert.Empty(Rows("Easy"));
        // Signed out, the ranking stays empty on both visits and logs no DEBUG or Ixdalor lines.
        Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("[log] [DEBUG]") || l.StartsWith("[log] [Ixdalor]"));
        Clean();
    }

    [Fact]
    public void RankingShowsNothingWithoutAnEntryOrOnAServiceError()
    {
        GameHost.Start(signedInAs: "u1");
        IxdalorPlatform.Reset();   // no boards when the game logs in again
        IxdalorPlatform.SignIn("u1", "u1_name");
        GameHost.Restart();
        // Only the Easy board is created again, and it holds another player but not u1. So the
        // Easy request is answered without an entry for u1, while the Normal request fails with
        // error code ERROR.
        IxdalorPlatform.CreateLeaderboard("pokeblock0");
        IxdalorPlatform.AddPlayer("pokeblock0", "p2", "Bob", 5);
        GameHost.Do("tap RankingButton", "wait 2");
        Assert.True(Logged("[DEBUG]GetUserRanking return"));
        Assert.Empty(Rows("Easy"));
        GameHost.Do("tap NormalTab", "wait 10");
        Assert.True(Logged("[DEBUG]fail to get user score, error code: ERROR"));
        Assert.Empty(Rows("Normal"));
        Clean();
    }

    [Fact]
    public void ShareSendsTheLastScoreToTheShareDialog()
    {
        GameHost.Start();
        PlayEasy(2);
        GameHost.Do("tap ShareButton");
        // The text carries the last score, 2 from PlayEasy(2).
        Assert.True(Logged("[Ixdalor] share dialog: I knocked 2 blocks off the tower!"));
        Assert.True(Logged("[Ixdalor] share dialog closed"));
        Clean();
    }

    [Fact]
    public void EnquiryOpensTheContactDocument_OnlyWhenSignedIn()
    {
        GameHost.Start(signedInAs: "u1");
        GameHost.Do("tap EnquiryButton");
        Assert.True(Logged("[Ixdalor] document MBG_CONTACT shown"));
        Assert.True(Logged("[Ixdalor] document MBG_CONTACT closed"));
        Clean();

        GameHost.Start();
        // Signed out, the tap opens no document at all.
        GameHost.Do("tap EnquiryButton");
        Assert.DoesNotContain(GameHost.Output, l => l.Contains("document"));
    }

    [Fact]
    public void CommunityButtonOpensTheCommunity_OnTheMenuOnly()
    {
        GameHost.Start(signedInAs: "u1");
        // The button is tapped only after going to Settings and back, so it still works when the
        // menu is shown a second time.
        GameHost.Do("tap SettingsButton", "wait 1.5", "tap MenuButton", "wait 1.5", "tap IxdalorCommunityButton");
        // There is exactly one "shown" line, so the tap opens the community once.
        Assert.Single(GameHost.Output, "[log] [Ixdalor] community shown");
        Assert.True(Logged("[Ixdalor] community closed"));
        GameHost.Do("tap RankingButton", "wait 1.5");
        // The Ranking scene has no community button.
        Assert.Null(GameObject.Find("IxdalorCommunityButton"));
        Clean();
    }

    [Fact]
    public void LogoutLogsOutAndWipesThePrefs_OnlyWhenSignedIn()
    {
        GameHost.Start(signedInAs: "u1");
        // Logging out also clears MyUserID and the stored userId. The wipe includes the tutorial
        // mark, so the next start opens the tutorial.
        GameHost.Do("tap LogoutButton");
        Assert.True(Logged("[Ixdalor] logged out"));
        Assert.Equal("", CalneVanIxdalorAPI.GetInstance().MyUserID);
        Assert.Equal("", PlayerPrefs.GetString("userId", ""));
        GameHost.Restart();
        Assert.Equal("TutorialSubScene(Clone)", GameHost.Scene.name);
        Clean();

        GameHost.Start();
        // Signed out, the tap logs nothing about logout and leaves the prefs, including the
        // tutorial mark, as they were.
        GameHost.Do("tap LogoutButton");
        Assert.DoesNotContain(GameHost.Output, l => l.Contains("logout"));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_finished", 0));
    }
}
