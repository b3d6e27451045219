using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine with prefs in memory; Launch starts the game as the
/// example does, and Run types one of its commands.
/// </summary>
public abstract class GameTest : IDisposable {

    protected GameTest() {
        Host.Reset();
        Host.Echo = false;
        IABAndroid.testAnswerPaid = false;
        TapjoyPlugin.testPoints = 0;
    }

    protected void Launch() {
        Launcher.Start(null);
    }

    protected string Run(string command) {
        return Commands.Run(command);
    }

    protected bool Logged(string text) {
        return Host.Log.Exists(line => line.Contains(text));
    }

    public void Dispose() {
        Host.Reset();
    }
}
