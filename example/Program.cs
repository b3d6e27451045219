// The example: starts the game and runs the typed commands, one a line, from standard input.
using System;
using UnityEngine;

public static class Program {

    public static void Main() {
        Launcher.Start("playerprefs.txt");
        bool piped = Console.IsInputRedirected;
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0) {
                continue;
            }
            if (piped) {
                Console.WriteLine("> " + line);
            }
            string answer = Commands.Run(line);
            if (answer.Length > 0) {
                Console.WriteLine(answer);
            }
        }
        // Leaving the app, as the phone closes it.
        Host.SendToAll("OnApplicationQuit", null);
    }
}
