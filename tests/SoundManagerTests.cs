/*
 * Swaps UnityPlayer.Output for a list while one PlaySound call runs, puts the old sink back in a
 * finally even if the call throws, and compares the printed lines and the returned AudioSource.
 * SoundConfiguration.IsSoundEffectEnabled is static and shared between tests, so the test that
 * turns it off restores it.
 */
using System.Collections.Generic;
using Calnevan.HitTower.Engine;
using Calnevan.Sound;
using UnityEngine;
using Xunit;

public class SoundManagerTests
{
    static List<string> Played(System.Func<AudioSource> play, out AudioSource source)
    {
        var lines = new List<string>();
        var output = UnityPlayer.Output;
        UnityPlayer.Output = lines.Add;
        try { source = play(); }
        finally { UnityPlayer.Output = output; }
        return lines;
    }

    [Fact]
    public void DefaultVolumeIsHalf()
    {
        SoundConfiguration.IsSoundEffectEnabled = true;
        var lines = Played(() => SoundManager.PlaySound(new AudioClip("hit")), out AudioSource source);
        Assert.NotNull(source);
        // With no volume argument the clip plays at 0.50 and pitch 1.00, and exactly one line is
        // printed.
        Assert.Equal(new[] { "[sound] hit (volume 0.50, pitch 1.00)" }, lines);
    }

    [Fact]
    public void NothingPlaysWithoutClipOrWithEffectsOff()
    {
        AudioSource source;
        // A null clip prints nothing and gives null, even with effects on.
        Assert.Empty(Played(() => SoundManager.PlaySound(null), out source));
        Assert.Null(source);
        SoundConfiguration.IsSoundEffectEnabled = false;
        try
        {
            Assert.Empty(Played(() => SoundManager.PlaySound(new AudioClip("hit"), 1f), out source));
            Assert.Null(source);
        }
        finally { SoundConfiguration.IsSoundEffectEnabled = true; }
    }
}
