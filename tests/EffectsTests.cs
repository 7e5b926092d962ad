/*
 * Checks SmoothedTransform followers and the effect helpers by stepping the test host. One frame
 * after the target jumps, each follower must have moved by one smoothing step in the loop it was
 * given, while the manual one stays put. The second test runs a light fade, a pitch randomiser and
 * two rotators for a set time, then reads their results.
 */
using EpicToonFX;
using PrinoLix;
using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest
{
    [Fact]
    public void FollowersSmoothOnceAFrameInTheirChosenLoop()
    {
        // LAMBDA 10 on position x, and EXP 3 on rotation y.
        var lambda = new SmoothedTransform.SmoothingSpec { _type = SmoothedTransform.ESmoothingType.LAMBDA, _param = 10f };
        var exp = new SmoothedTransform.SmoothingSpec { _type = SmoothedTransform.ESmoothingType.EXP, _param = 3f };
        Transform target = null;
        var followers = new SmoothedTransform[4];
        // One follower per loop; MANUAL gets no automatic update.
        EUpdateType[] loops = { EUpdateType.UPDATE, EUpdateType.FIXED_UPDATE, EUpdateType.LATE_UPDATE, EUpdateType.MANUAL };
        Load(() =>
        {
            target = new GameObject("Target").transform;
            for (int i = 0; i < 4; i++)
            {
                followers[i] = Make<SmoothedTransform>("Follower" + i, ("_targetTransform", target), ("_updateType", loops[i]),
                    ("_smoothingSpecPosX", lambda), ("_smoothingSpecRotY", exp));
            }
        });
        target.SetPositionAndRotation(new Vector3(10f, 5f, 0f), Quaternion.Euler(20f, 10f, 0f));
        // Starting at yaw 350 puts the short way to the target's 10 across 360.
        foreach (SmoothedTransform f in followers) f.transform.rotation = Quaternion.Euler(0f, 350f, 0f);
        EngineHost.Step();

        float dt = EngineHost.FrameStep;
        for (int i = 0; i < 3; i++)
        {
            // From 0 toward 10, x = 10 (1 - e^(-10 dt)); with dt = 0.02, for example, that is 10
            // (1 - e^-0.2), about 1.81.
            Assert.Equal(10f * (1f - Mathf.Exp(-10f * dt)), followers[i].transform.position.x, 3);
            // The short way round: from 350 up through 360 towards 10.
            Assert.Equal(350f + 3f * 20f * dt, followers[i].transform.eulerAngles.y, 2);
            // The axes left to IGNORE keep the follower's own values.
            Assert.Equal((0f, 0f), (followers[i].transform.position.y, followers[i].transform.eulerAngles.x));
        }
        // The manual follower stays where it was made.
        Assert.Equal(Vector3.zero, followers[3].transform.position);
    }

    [Fact]
    public void LightsFadeOutOverTheirLifePitchIsRandomisedAndPropsTurnInTheirSpace()
    {
        Light light = null;
        ETFXLightFade unlit = null;
        ETFXRotation local = null, world = null;
        AudioSource whoosh = null;
        Load(() =>
        {
            whoosh = new GameObject("Whoosh").AddComponent<AudioSource>();
            whoosh.gameObject.AddComponent<ETFXPitchRandomizer>();
            light = new GameObject("Flash").AddComponent<Light>();
            light.intensity = 2f;
            ETFXLightFade fade = light.gameObject.AddComponent<ETFXLightFade>();
            // Over a 0.5 s life, an intensity of 2 falls by 4 a second.
            fade.life = 0.5f;
            fade.killAfterLife = true;
            // A fade with no Light turns itself off.
            unlit = Make<ETFXLightFade>("Unlit");

            Transform tilted = new GameObject("Tilted").transform;
            tilted.rotation = Quaternion.Euler(0f, 0f, 90f);
            local = Make<ETFXRotation>("Local");
            world = Make<ETFXRotation>("World");
            local.transform.SetParent(tilted, false);
            world.transform.SetParent(tilted, false);
            // Both are given (0, 90, 0) under a parent tilted 90 degrees about z: one turns in its
            // parent's space, the other in world space.
            local.rotateVector = world.rotateVector = new Vector3(0f, 90f, 0f);
            world.rotateSpace = ETFXRotation.spaceEnum.World;
        });
        EngineHost.StepSeconds(0.25f);
        // At t = 0.25 the intensity is 2 - 4 x 0.25 = 1.
        Assert.Equal(2f - 4f * Time.time, light.intensity, 3);
        Assert.False(unlit.enabled);
        Assert.InRange(whoosh.pitch, 0.9f, 1.1f);
        // Randomised to within 0.1 of 1, and not left at 1.
        Assert.NotEqual(1f, whoosh.pitch);

        // Steps on to frame 30; the light is past its life and has been destroyed.
        EngineHost.Step(30 - Time.frameCount);
        Assert.True(light == null);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), local.transform.localRotation) < 0.1f);
        // The world prop's rotation is the quarter turn about world y multiplied by its parent's
        // tilt, while the local one has turned inside its parent.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f) * world.transform.parent.rotation, world.transform.rotation) < 0.1f);
    }
}
