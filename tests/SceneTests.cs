/*
 * Builds the two demo scenes, steps frames at 30 a second and checks positions, rotations and
 * scales at whole seconds, within a distance of 0.01.
 */
using UnityEngine;
using Xunit;

public class SceneTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void BasicsMovesBothCubesByMinus2Plus2AndBack()
    {
        Frames.Clear();
        Basics basics = Scenes.Basics();
        Vector3 a = basics.cubeA.position, b = basics.cubeB.position;
        // One frame is stepped first, so the later checks count from after it.
        Frames.Step(Game.Dt);

        Game.Run(1);
        Near(a + new Vector3(-2, 2, 0), basics.cubeA.position);
        Near(b + new Vector3(-2, 2, 0), basics.cubeB.position);
        Game.Run(1);
        Near(a, basics.cubeA.position);
        Near(b, basics.cubeB.position);
    }

    [Fact]
    public void SequencesRisesTurnsFlattensAndSlidesThenYoyosBack()
    {
        Frames.Clear();
        Transform target = Scenes.Sequences().target;
        Vector3 start = target.position;
        Frames.Step(Game.Dt);

        Game.Run(1);
        Assert.Equal(2, target.position.y, 2);
        Near(new Vector3(0, 135, 0), target.localRotation.eulerAngles);
        Game.Run(1);
        Assert.Equal(0.2f, target.localScale.y, 2);
        Near(start + new Vector3(4, 2, 0), target.position);
        // At 8 s the target is back at its start. At 10 s it is still there, with its y scale back
        // to 1.
        Game.Run(6);
        Near(start, target.position);
        Game.Run(2);
        Near(start, target.position);
        Assert.Equal(1, target.localScale.y, 2);
    }
}
