// L3: Film evaluation; ReplayRecorder records a moving transform, exports and imports JSON, plays back.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of Film frame lookup and of ReplayRecorder recording, JSON round trip and playback.
/// </summary>
public class ReplayTests : EngineTest
{
    /// <summary>
    /// Builds a frame in which only the actor "ship" changed, at the given time and position.
    /// </summary>
    static Film.FrameInfo Frame(float time, Vector3 pos) => new Film.FrameInfo
    {
        time = time,
        changedTransforms = new Dictionary<string, Film.TransformInfo> {
            { "ship", new Film.TransformInfo { position = pos, rotation = Quaternion.identity, localScale = Vector3.one } } }
    };

    [Fact]
    public void FilmEvaluatesBetweenFrames()
    {
        var film = new Film();
        film.Expose(Frame(0f, Vector3.zero));
        film.Expose(Frame(0.5f, new Vector3(10, 0, 0)));
        film.Expose(Frame(1f, new Vector3(20, 0, 0)));
        Assert.Equal(1f, film.Duration);
        // At 0.7 the position is interpolated between the frames at 0.5 (x 10) and 1 (x 20): 10 +
        // (0.2 / 0.5) * 10 = 14.
        Assert.Equal(new Vector3(14, 0, 0), film.Evaluate(0.7f).changedTransforms["ship"].position);
        // With false the nearest frame is returned: 0.7 is 0.2 from 0.5, and 0.8 is 0.2 from 1.
        Assert.Equal(0.5f, film.Evaluate(0.7f, false).time);
        Assert.Equal(1f, film.Evaluate(0.8f, false).time);
        // Times and indices past either end clamp to the first or last frame.
        Assert.Equal(1f, film.Evaluate(5f).time);
        Assert.Equal(0f, film.GetFrame(-3).time);
        Assert.Equal(1f, film.EvaluateInt(99).time);
    }

    [Fact]
    public void RecorderRecordsExportsImportsAndPlaysBack()
    {
        var ship = new GameObject("Ship").transform;
        var recorder = ReplayRecorder.Instance;
        recorder.AddActor("ship", ship);
        recorder.StartRecording();
        for (int i = 0; i < 10; i++)
        {
            ship.position = new Vector3(i, 2 * i, -i);
            Engine.Step();
        }
        var film = recorder.StopRecording();
        // One frame is recorded per step.
        Assert.Equal(10, film.FrameCount);

        var json = recorder.ExportFilmAsJSON(film);
        var copy = recorder.ImportFilmFromJSON(json);
        Assert.Equal(film.FrameCount, copy.FrameCount);
        for (int i = 0; i < film.FrameCount; i++)
        {
            Assert.Equal(film.GetFrame(i).time, copy.GetFrame(i).time);
            Assert.True(film.GetFrame(i).changedTransforms["ship"] == copy.GetFrame(i).changedTransforms["ship"]);
        }

        var ghost = new GameObject("Ghost").transform;
        recorder.AddPlaybackActor("ship", ghost);
        // Playing at frame 4's time puts the ghost where the ship was at i = 4: (4, 8, -4).
        recorder.PlayAt(copy, copy.GetFrame(4).time);
        Assert.Equal(new Vector3(4, 8, -4), ghost.position);
    }
}
