// The start: plays Unity's part for the game. Reads input lines (see README.md) until the end of
// input or until the game quits. PlayerPrefs are kept in the file PLAYERPREFS_FILE names, else
// in playerprefs.txt in the current folder.
using System;

var xHost = new GameHost(Console.Out);
xHost.Launch(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
Console.WriteLine("ready");
string xLine;
while ((xLine = Console.ReadLine()) != null && xHost.Run(xLine)) { }
xHost.Close();
Console.WriteLine("bye");
