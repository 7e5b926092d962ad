/*
 * Exercises AudioHelper with clips registered under group paths such as "Sfx/Hit", checking which
 * clip a sound picks, where its source sits and how it blends, when sources are destroyed, and how
 * retriggering, pitch stepping and looping behave. Every timing assertion depends on the clip
 * lengths and on the simulated time EngineHost steps.
 */
using UnityEngine;
using Xunit;

public class AudioHelperTests : EngineTest
{
    public AudioHelperTests()
    {
        // AudioClip.Create takes a length in samples and then a frequency, so each hit clip lasts
        // one second and the wind clip two.
        Resources.Register("Sfx/Hit/1", AudioClip.Create("Hit1", 44100, 1, 44100, false));
        Resources.Register("Sfx/Hit/2", AudioClip.Create("Hit2", 44100, 1, 44100, false));
        Resources.Register("Sfx/Wind/1", AudioClip.Create("Wind", 88200, 1, 44100, false));
    }

    [Fact]
    public void ASoundEffectPlaysAClipOfItsGroupAndGoesWhenItEnds()
    {
        var target = new GameObject("Raft").transform;
        target.position = new Vector3(1f, 2f, 3f);
        AudioSource followed = AudioHelper.PlaySfxFollowTarget("Sfx/Hit", target);
        AudioSource flat = AudioHelper.PlaySfx("Sfx/Hit");

        Assert.StartsWith("Hit", followed.clip.name);
        Assert.True(followed.isPlaying);
        Assert.Same(target, followed.transform.parent);
        Assert.Equal(new Vector3(1f, 2f, 3f), followed.transform.position);
        Assert.Equal(1f, followed.spatialBlend);
        Assert.Equal(0f, flat.spatialBlend);
        // Stepping 1.1 seconds passes the end of the one-second clip, and Unity's overloaded ==
        // reports the destroyed sources as null.
        EngineHost.StepSeconds(1.1f);
        Assert.True(followed == null && flat == null);
        Assert.Null(AudioHelper.PlaySfx("Sfx/None"));
    }

    [Fact]
    public void RetriggerReplacesTheLastOneAndQuickRepeatsRaiseThePitch()
    {
        AudioSource first = AudioHelper.PlaySfxRetrigger("Sfx/Hit");
        AudioSource second = AudioHelper.PlaySfxRetrigger("Sfx/Hit");
        Assert.False(first.isPlaying);
        Assert.True(second.isPlaying);

        float low = AudioHelper.PlaySfxIncreasePitch("Sfx/Hit").pitch;
        EngineHost.Step();
        // A call one frame after the previous one counts as a quick repeat, so the pitch rises by
        // 0.05; after a one-second gap it is back at 1.
        float high = AudioHelper.PlaySfxAtPositionIncreasePitch("Sfx/Hit", Vector3.zero).pitch;
        EngineHost.StepSeconds(1f);
        Assert.Equal(low + 0.05f, high, 4);
        Assert.Equal(1f, AudioHelper.PlaySfxIncreasePitch("Sfx/Hit").pitch);
    }

    [Fact]
    public void LoopingSoundsPlayAfterTheirDelayUntilStopped()
    {
        AudioSource wind = AudioHelper.PlayLoopingSfx("Sfx/Wind", 0.5f);
        AudioSource hit = AudioHelper.PlayLoopingSfxFollowTarget("Sfx/Hit", new GameObject("Zombie").transform);
        AudioSource hit2 = AudioHelper.PlayLoopingSfx("Sfx/Hit");
        EngineHost.StepSeconds(5f);
        Assert.True(wind.loop && wind.isPlaying && hit.isPlaying);

        AudioHelper.StopLoopingSfx("Sfx/Hit");
        AudioHelper.StopLoopingSfxByAudioSource(wind);
        Assert.False(wind.isPlaying || hit.isPlaying || hit2.isPlaying);
        // Stopping silences the sources at once, but they are destroyed only by the next step.
        EngineHost.Step();
        Assert.True(wind == null && hit == null && hit2 == null);
    }
}
