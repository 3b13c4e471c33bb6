// Stands in for Unity's UnityEngine input, screen, application, PlayerPrefs and audio. Nothing is
// heard: each clip an AudioSource plays is noted for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class Input {
		internal static readonly bool[] itsMouseDown = new bool[3], itsMouseHeld = new bool[3];
		internal static readonly HashSet<string> itsButtonsDown = new HashSet<string>();

		public static Vector3 mousePosition { get; internal set; }

		public static Vector2 mouseScrollDelta { get; internal set; }

		public static bool GetMouseButton(int theButton) => itsMouseHeld[theButton];

		public static bool GetMouseButtonDown(int theButton) => itsMouseDown[theButton];

		/// <summary>
		/// GetButton reads the same set as GetButtonDown, which EndFrame clears, so a held button
		/// counts only in its first frame here; Unity's GetButton stays true while the button is
		/// held.
		/// </summary>
		public static bool GetButton(string theName) => itsButtonsDown.Contains(theName);

		public static bool GetButtonDown(string theName) => itsButtonsDown.Contains(theName);

		internal static void EndFrame() {
			Array.Clear(itsMouseDown);
			itsButtonsDown.Clear();
			mouseScrollDelta = new Vector2();
		}

		internal static void Reset() {
			EndFrame();
			Array.Clear(itsMouseHeld);
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		internal static void Reset() {
			SetResolution(1280, 720, false);
		}

		public static void SetResolution(int theWidth, int theHeight, bool theFullScreen) {
			width = theWidth;
			height = theHeight;
		}
	}

	public static class Application {
		/// <summary>
		/// Unity takes it from the build's settings; here the host sets it.
		/// </summary>
		public static string version { get; set; } = "";

		public static bool isEditor => false;

		public static void Quit() {
			Engine.quitRequested = true;
		}
	}

	/// <summary>
	/// Kept in the file Open names (one "key, type, value" line each, tab-separated), read by Open and
	/// written by Save and when the scene is unloaded.
	/// </summary>
	public static class PlayerPrefs {
		private static readonly Dictionary<string, object> itsValues = new Dictionary<string, object>();

		private static string itsPath;

		public static void Open(string thePath) {
			itsPath = thePath;
			itsValues.Clear();
			if (!File.Exists(thePath)) { return; }
			foreach (var xLine in File.ReadAllLines(thePath)) {
				string[] xField = xLine.Split('\t', 3);
				if (xField.Length < 3) { continue; }
				if (xField[1] == "int") {
					itsValues[xField[0]] = int.Parse(xField[2], CultureInfo.InvariantCulture);
				} else {
					itsValues[xField[0]] = xField[2];
				}
			}
		}

		public static void Save() {
			if (itsPath == null) { return; }
			var xLines = new List<string>();
			foreach (var xPair in itsValues) {
				xLines.Add(xPair.Key + "\t" + (xPair.Value is int ? "int" : "string") + "\t" + Convert.ToString(xPair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(itsPath, xLines);
		}

		public static int GetInt(string theKey, int theDefault) {
			return itsValues.TryGetValue(theKey, out object xValue) && xValue is int xInt ? xInt : theDefault;
		}

		public static void SetInt(string theKey, int theValue) {
			itsValues[theKey] = theValue;
		}

		public static string GetString(string theKey, string theDefault) {
			return itsValues.TryGetValue(theKey, out object xValue) && xValue is string xString ? xString : theDefault;
		}

		public static void SetString(string theKey, string theValue) {
			itsValues[theKey] = theValue;
		}
	}

	public class AudioClip : Object {
		public static AudioClip Create(string theName, int theSamples, int theChannels, int theFrequency, bool theStream) {
			return new AudioClip { name = theName };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public int timeSamples { get; set; }
		public bool isPlaying { get; private set; }

		public void PlayOneShot(AudioClip theClip, float theVolumeScale) {
			Engine.NotePlayed(theClip);
		}

		public void Play() {
			// isPlaying stays true until Stop, where Unity clears it once the clip ends;
			// PlayOneShot ignores its volume scale.
			isPlaying = true;
			timeSamples = 0;
			Engine.NotePlayed(clip);
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1f;
	}
}
