using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ChatRelay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene as Player builds it, a chat relay of its own on a free port, and frames stepped 30 a game second.
static class Game
{
    /// <summary>
    /// One step is a thirtieth of a game second, so Run(1) is 30 frames and Run(6) is 180.
    /// </summary>
    public const float Dt = 1f / 30;
    public static Relay relay;
    public static StringWriter log;

    public static GameObject Arena()
    {
        Frames.Clear();
        // The dictionary is static, so names that joined in an earlier test would otherwise still
        // count as present.
        GladiatorManager.gladiatorsDict.Clear();
        // Binding port 0 makes the OS pick a free port, and stopping the probe frees it for the
        // relay, so each Arena gets its own relay.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        relay = new Relay(port);
        Globals.url = "http://127.0.0.1:" + port + "/";
        // Tests read the game's console output from this log.
        Console.SetOut(log = new StringWriter());
        GameObject canvas = Scenes.Arena();
        Run(2 * Dt);
        return canvas;
    }

    public static void Run(float seconds)
    {
        // Rounding the step count avoids float drift; 1 / Dt can come out as 29.999 rather than
        // 30, which would lose a frame.
        for (int i = 0; i < Math.Round(seconds / Dt); i++)
        {
            Frames.Step(Dt);
        }
    }

    // Steps frames until done, no more than the given game time; the relay answers meanwhile.
    public static void Until(Func<bool> done, float seconds = 60)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds / Dt, "not done within " + seconds + " s");
            Frames.Step(Dt);
            // The sleep gives the relay's listener thread time to answer between frames.
            Thread.Sleep(1);
        }
    }
}
