using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the start, as `dotnet run --project example` makes it, with its own PlayerPrefs
/// file; disposing it unloads the scene.
/// </summary>
public sealed class Session : IDisposable {
	public readonly string itsPrefs;
	private readonly StringWriter itsOut = new StringWriter();
	public readonly GameHost itsHost;

	public Session(string thePrefs = null) {
		itsPrefs = thePrefs ?? NewPrefs();
		itsHost = new GameHost(itsOut);
		itsHost.Launch(itsPrefs);
	}

	public static string NewPrefs(string theDeal = null) {
		string xPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(xPath, theDeal == null ? "" : "UserPrefs_SaveData\tstring\t" + theDeal + "\n");
		return xPath;
	}

	/// <summary>
	/// Runs input lines and gives back what they printed.
	/// </summary>
	public string Run(params string[] theLines) {
		int xStart = itsOut.GetStringBuilder().Length;
		foreach (var xLine in theLines) { itsHost.Run(xLine); }
		return itsOut.ToString().Substring(xStart);
	}

	public GameObject Find(string thePath) => itsHost.Find(thePath);

	public T Get<T>(string thePath) where T : class => itsHost.Find(thePath).GetComponent<T>();

	public GameCubeController Cube(int theId) => Get<GameCubeController>(CubePath(theId));

	public static string CubePath(int theId) => $"GameField/GameCubes/Cube_{theId:D3}";

	/// <summary>
	/// The face of each cube that `show` prints, by cube id; -1 for a cube not shown.
	/// </summary>
	public int[] ShownFaces() {
		int[] xFaces = Enumerable.Repeat(-1, 144).ToArray();
		foreach (Match xMatch in Regex.Matches(Run("show GameField/GameCubes"), @"Cube_(\d+)/CubeBody/Face: .*material FaceMaterial_(\d+)")) {
			xFaces[int.Parse(xMatch.Groups[1].Value)] = int.Parse(xMatch.Groups[2].Value);
		}
		return xFaces;
	}

	public bool Shown(string thePath) => Find(thePath).activeInHierarchy;

	public void Dispose() {
		itsHost.Close();
	}
}
