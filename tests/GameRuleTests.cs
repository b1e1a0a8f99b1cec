/*
 * Checks single game rules by driving GameHost and Round and by reading or writing private fields
 * through reflection, so renaming those fields breaks these tests. The rules are: a scene change
 * asked for during a running transition is ignored, a refill is capped at the full timer bar, the
 * drain steps up at every 30 points, note names take sharps and flats, and the best score per
 * difficulty only rises.
 */
using System.Collections.Generic;
using System.Reflection;
using Calnevan.HitTower.Data;
using Calnevan.HitTower.Engine;
using UnityEngine;
using Xunit;

public class GameRuleTests
{
    [Fact]
    public void SceneChangeAskedDuringATransitionIsDropped()
    {
        GameHost.Start();
        GameHost.Do("tap PlayButton");
        // This is asked while the transition started by the Play tap is still running; after the
        // wait the difficulty scene is showing, so the request had no effect.
        SubSceneManager.s_Instance.GoToScene(Constants.SUBSCENE_SETTINGS, SubSceneManager.TRANSITION_NONE, true);
        GameHost.Do("wait 1.5");
        Assert.Equal("DifficultySubScene(Clone)", GameHost.Scene.name);
    }

    [Fact]
    public void RefillStopsAtAFullBar()
    {
        GameHost.Start();
        Round.Play("Easy");
        // The bar is only 10 below the full bar at 0, which is less than one refill, so the hit
        // fills it only up to the cap.
        GameHost.SetField(Round.Game, "m_TimerBarPos", new Vector2(0, -10));
        Round.Hit();
        Assert.Equal(-7 * 130f / 30, Round.BarY, 1); // 0, then the command's 7 frames of drain after the tap
    }

    [Fact]
    public void DrainSpeedsUpAtEachThirtyPoints()
    {
        GameHost.Start();
        Round.Play("Easy");
        GameSubscene game = Round.Game;
        GameHost.SetField(game, "m_Score", 29);
        // This hit takes the score from 29 to 30 and steps the drain speed to -134; the next hit,
        // at 31, leaves it there, so the step comes only on a multiple of 30.
        Round.Hit();
        Assert.Equal(-134f, (float)GameHost.Field(game, "m_TimerDecreasingSpeed"));
        Round.Hit();
        Assert.Equal(-134f, (float)GameHost.Field(game, "m_TimerDecreasingSpeed"));
        // From 59 the next hit reaches 60, and the speed steps again by 4, to -138.
        GameHost.SetField(game, "m_Score", 59);
        Round.Hit();
        Assert.Equal(-138f, (float)GameHost.Field(game, "m_TimerDecreasingSpeed"));
    }

    [Fact]
    public void NoteNamesTakeSharpsAndFlats()
    {
        GameSubscene game = new GameObject("game").AddComponent<GameSubscene>();
        var chords = new List<KeySoundInfo>();
        GameHost.SetField(game, "m_KeySoundInfoList", chords);
        // ReadNoteData is private, so it is called by reflection on a bare component; the words
        // are read as note-name and octave-shift pairs into the list set just above.
        typeof(GameSubscene).GetMethod("ReadNoteData", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(game, new object[] { new[] { "F#", "1", "Bb", "-1" } });
        Object.DestroyImmediate(game.gameObject);
        // F# gives pitch 6 and Bb gives 10, counted in semitones above C, each with the octave
        // shift that follows it, both in the first entry of the list.
        Assert.Equal((6f, 1, 10f, -1), (chords[0].GetPitch(0), chords[0].GetNumberOfOctaveShifted(0), chords[0].GetPitch(1), chords[0].GetNumberOfOctaveShifted(1)));
    }

    [Fact]
    public void BestScoreOnlyRises()
    {
        GameHost.Start();
        GameDataHolder data = GameDataHolder.GetInstance();
        data.SubmitScore(Difficulty.HARD, 5);
        data.SubmitScore(Difficulty.HARD, 3);
        // The lower 3 becomes the last score but the best stays at 5; only the higher 7 replaces
        // it.
        Assert.Equal((3f, 5f), (data.GetLastScore(Difficulty.HARD), data.GetBestScore(Difficulty.HARD)));
        data.SubmitScore(Difficulty.HARD, 7);
        Assert.Equal(7f, data.GetBestScore(Difficulty.HARD));
    }
}
