// Does the host's part that Unity's player would: loads the scene, runs the frames, turns typed
// lines into mouse and key input and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost {

	private readonly TextWriter itsOut;
	private List<GameObject> itsRoots;

	public GameHost(TextWriter theOut) {
		itsOut = theOut;
	}

	/// <summary>
	/// Loads the scene with the PlayerPrefs kept at thePrefsPath and runs until the opening has
	/// played: the fader is open and the board is dealt.
	/// </summary>
	public void Launch(string thePrefsPath) {
		PlayerPrefs.Open(thePrefsPath);
		Application.version = typeof(GameHost).Assembly.GetName().Version.ToString(3);
		itsRoots = GameScene.Build();
		Engine.SetPointer(new Vector3(Screen.width / 2f, Screen.height / 2f));
		Engine.Load(itsRoots.ToArray());
		for (int xFrame = 0; xFrame < 3000 && !IsOpen(); xFrame++) { Engine.Step(); }
		PrintPlayed();
	}

	private bool IsOpen() {
		return Find("GameCanvas/StartButton").GetComponent<Button>().interactable && !Find("ClickGuard").activeSelf && !FaderShown();
	}

	public void Close() {
		Engine.Unload();
	}

	/// <summary>
	/// Finds an object by its path from a root of the scene, such as "GameField/GameCubes/Cube_143".
	/// </summary>
	public GameObject Find(string thePath) {
		string[] xNames = thePath.Split('/', 2);
		GameObject xRoot = itsRoots.Find(theRoot => theRoot.name == xNames[0]);
		if (xRoot == null || xNames.Length == 1) { return xRoot; }
		Transform xFound = xRoot.transform.Find(xNames[1]);
		return xFound == null ? null : xFound.gameObject;
	}

	/// <summary>
	/// Carries out one input line, then runs about a second of frames. Returns false once the game
	/// has quit.
	/// </summary>
	public bool Run(string theLine) {
		string[] xWords = theLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (xWords.Length == 0) { return true; }
		string xRest = xWords.Length > 1 ? xWords[1].Trim() : "";
		float xSeconds = 1.0f;
		try {
			switch (xWords[0]) {
			case "click": Click(xRest); break;
			case "press": Press(xRest); break;
			case "drag": Drag(xRest); break;
			case "wheel": Engine.Scroll(Number(xRest)); break;
			case "key": Engine.PressButton(xRest); break;
			case "point": {
				string[] xXY = xRest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (xXY.Length != 2) { throw new ArgumentException("point takes X Y"); }
				Engine.SetPointer(new Vector3(Number(xXY[0]), Number(xXY[1])));
				break;
			}
			case "wait": xSeconds = Number(xRest); break;
			case "show": Show(xRest); xSeconds = 0f; break;
			default: throw new ArgumentException("unknown command: " + xWords[0]);
			}
		} catch (ArgumentException xError) {
			itsOut.WriteLine("? " + xError.Message);
			return true;
		}
		for (int xFrame = 0; xFrame < Mathf.RoundToInt(xSeconds / Engine.frameTime) && !Engine.quitRequested; xFrame++) { Engine.Step(); }
		PrintPlayed();
		return !Engine.quitRequested;
	}

	private GameObject FindOrFail(string thePath) {
		GameObject xObject = thePath.Length == 0 ? null : Find(thePath);
		if (xObject == null) { throw new ArgumentException("no such object: " + thePath); }
		return xObject;
	}

	private static float Number(string theText) {
		if (!float.TryParse(theText, NumberStyles.Float, CultureInfo.InvariantCulture, out float xValue)) {
			throw new ArgumentException("not a number: " + theText);
		}
		return xValue;
	}

	/// <summary>
	/// The pointer goes to the object's place in the view and the button is down for one frame.
	/// </summary>
	private void Click(string theArguments) {
		int xButton = 0;
		int xSpace = theArguments.LastIndexOf(' ');
		if (0 < xSpace && int.TryParse(theArguments.Substring(xSpace + 1), out int xNumber)) {
			xButton = xNumber;
			theArguments = theArguments.Substring(0, xSpace);
		}
		if (xButton < 0 || 2 < xButton) { throw new ArgumentException("mouse buttons are 0, 1 and 2"); }
		GameObject xObject = FindOrFail(theArguments);
		Engine.SetPointer(Camera.main.WorldToScreenPoint(xObject.transform.position));
		Engine.PressMouseButton(xButton);
		Engine.Step();
		Engine.ReleaseMouseButton(xButton);
	}

	/// <summary>
	/// A UI click reaches a control only when it is shown and usable and nothing covers the screen.
	/// </summary>
	private Selectable Usable(string thePath) {
		GameObject xObject = FindOrFail(thePath);
		Selectable xControl = xObject.GetComponent<Selectable>();
		if (xControl == null) { throw new ArgumentException("not a control: " + thePath); }
		if (!xObject.activeInHierarchy || !xControl.interactable || Find("ClickGuard").activeInHierarchy || FaderShown()) {
			itsOut.WriteLine("(" + thePath + " can't be clicked now)");
			return null;
		}
		return xControl;
	}

	private bool FaderShown() {
		return Find("Fader").GetComponent<Image>().enabled;
	}

	private void Press(string thePath) {
		Selectable xControl = Usable(thePath);
		if (xControl is Button xButton) { xButton.onClick.Invoke(); }
		if (xControl is Toggle xToggle) { xToggle.isOn = !xToggle.isOn; }
		if (xControl is Slider) { throw new ArgumentException("a slider is dragged: drag PATH VALUE"); }
	}

	/// <summary>
	/// Holds the left button on the slider, moves it to the value, and lets go.
	/// </summary>
	private void Drag(string theArguments) {
		int xSpace = theArguments.LastIndexOf(' ');
		if (xSpace < 0) { throw new ArgumentException("drag takes PATH VALUE"); }
		string xPath = theArguments.Substring(0, xSpace);
		float xValue = Number(theArguments.Substring(xSpace + 1));
		if (FindOrFail(xPath).GetComponent<Slider>() == null) { throw new ArgumentException("not a slider: " + xPath); }
		if (!(Usable(xPath) is Slider xSlider)) { return; }
		// The panels lie at the window's top left corner, off the board, so the press reaches no cube.
		Engine.SetPointer(new Vector3(1f, Screen.height - 1f));
		Engine.PressMouseButton(0);
		Engine.Step();
		xSlider.value = xValue;
		Engine.Run(0.2f);
		Engine.ReleaseMouseButton(0);
	}

	private void PrintPlayed() {
		List<string> xPlayed = Engine.TakePlayed();
		if (0 < xPlayed.Count) { itsOut.WriteLine("sound: " + string.Join(", ", xPlayed)); }
	}

	/// <summary>
	/// Each active object under the path (the whole scene without one) with what it shows.
	/// </summary>
	private void Show(string thePath) {
		IEnumerable<GameObject> xStarts = thePath.Length == 0 ? itsRoots : new[] { FindOrFail(thePath) };
		foreach (var xStart in xStarts) {
			string xBase = thePath.Length == 0 || !thePath.Contains('/') ? "" : thePath.Substring(0, thePath.LastIndexOf('/') + 1);
			ShowTree(xStart, xBase + xStart.name);
		}
		itsOut.WriteLine($"window {Screen.width}x{Screen.height}, volume {AudioListener.volume:F3}");
	}

	private void ShowTree(GameObject theObject, string thePath) {
		if (!theObject.activeInHierarchy) { return; }
		itsOut.WriteLine(thePath + ": " + Describe(theObject));
		for (int xIndex = 0; xIndex < theObject.transform.childCount; xIndex++) {
			GameObject xChild = theObject.transform.GetChild(xIndex).gameObject;
			ShowTree(xChild, thePath + "/" + xChild.name);
		}
	}

	private static string Describe(GameObject theObject) {
		var xParts = new List<string>();
		Transform xTransform = theObject.transform;
		if (xTransform is RectTransform xRect) {
			xParts.Add($"at {xRect.anchoredPosition} size {xRect.sizeDelta}");
		} else {
			xParts.Add($"at {xTransform.position}" + (xTransform.localEulerAngles.Equals(new Vector3()) ? "" : $" turned {xTransform.localEulerAngles}"));
		}
		string Off(bool theEnabled) => theEnabled ? "" : " (off)";
		var xRenderer = theObject.GetComponent<MeshRenderer>();
		if (xRenderer != null) { xParts.Add($"material {xRenderer.material?.name} {xRenderer.material?.color}{Off(xRenderer.enabled)}"); }
		var xImage = theObject.GetComponent<Image>();
		if (xImage != null) { xParts.Add($"image {xImage.sprite?.ToString() ?? "none"} {xImage.color}{Off(xImage.enabled)}"); }
		var xText = theObject.GetComponent<TextMeshProUGUI>();
		if (xText != null) { xParts.Add($"text \"{xText.text}\" {xText.color}"); }
		var xCamera = theObject.GetComponent<Camera>();
		if (xCamera != null) { xParts.Add($"background {xCamera.backgroundColor}"); }
		var xControl = theObject.GetComponent<Selectable>();
		if (xControl is Toggle xToggle) { xParts.Add("toggle " + (xToggle.isOn ? "on" : "off")); }
		if (xControl is Slider xSlider) { xParts.Add($"slider {xSlider.value:F0}"); }
		if (xControl != null) { xParts.Add(xControl.interactable ? "clickable" : "not clickable"); }
		return string.Join(", ", xParts);
	}
}
