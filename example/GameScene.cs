// Builds the scene of shared/scene.md from the game's scripts, as Unity's loader would: objects,
// components, the serialized fields and the UI events. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build creates and wires objects without waking any; Engine.Load wakes the returned roots in list
/// order, so every field and listener set here is in place before the first Awake.
/// </summary>
public static class GameScene {

	/// <summary>
	/// The window sizes the window-size toggles offer, in their order.
	/// </summary>
	public static readonly Vector2Int[] itsWindowSizes = { new Vector2Int(960, 540), new Vector2Int(1280, 720), new Vector2Int(1600, 900) };

	public static List<GameObject> Build() {
		Texture2D xSpriteSheet = Blank("UiSheet", 1024, 256);

		GameObject xSprites = Make("Sprites", null, typeof(GameSpriteProvider));
		Set(xSprites.GetComponent<GameSpriteProvider>(), "itsBaseTexture", xSpriteSheet);

		GameObject xAudio = Make("Audio", null, typeof(AudioSource), typeof(AudioClipPlayer));
		// Set reaches private fields by name, built here as itsPileClip and itsPileVolume for
		// "Pile"; a word with no matching field makes Set fail.
		foreach (var xName in new[] { "Pile", "Block", "Free", "Remove", "Undo", "Redo", "Clear", "Deadend", "Opening", "Beep" }) {
			// Each clip is 4410 samples at 44100 Hz on one channel, a tenth of a second; its name
			// is what Engine.NotePlayed records for it.
			Set(xAudio.GetComponent<AudioClipPlayer>(), "its" + xName + "Clip", AudioClip.Create(xName, 4410, 1, 44100, false));
			Set(xAudio.GetComponent<AudioClipPlayer>(), "its" + xName + "Volume", 1.0f);
		}

		GameObject xCameraRig = Make("CameraRig", null, typeof(CameraMotor));
		xCameraRig.transform.localPosition = new Vector3(0f, 10f, 0f);
		// A turn of 90 degrees about x points the camera's forward axis down world -y, so from
		// height 10 the rig looks straight down at the board.
		xCameraRig.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		GameObject xCamera = Make("Main Camera", xCameraRig, typeof(Camera), typeof(CameraBackgroundFader));
		// The offset is in the rig's frame; a turn about x leaves the x axis as it is, so the
		// camera sits 0.3 units toward world -x.
		xCamera.transform.localPosition = new Vector3(-0.3f, 0f, 0f);
		xCamera.GetComponent<Camera>().backgroundColor = Color.black;

		// The board's 29 by 15 half-step grid is 14 by 7 units; it sits in the middle of the view.
		GameObject xField = Make("GameField", null, typeof(GameFieldController), typeof(MouseWheelInput));
		// A grid running 0 to 14 and 0 to 7 in the field's frame spans -7 to 7 and -3.5 to 3.5 in
		// the world, centred under the rig.
		xField.transform.localPosition = new Vector3(-7f, 0f, -3.5f);
		GameObject xGround = Make("GameGround", xField, typeof(BoxCollider), typeof(MouseClickReceiver), typeof(GroundClickProbe));
		xGround.transform.localPosition = new Vector3(-1f, -1f, -1f);
		// Worked through: the box's world middle is x -7-1+8 = 0, y -1, z -3.5-1+4.5 = 0, so the
		// 18 by 11 box covers x -9 to 9 and z -5.5 to 5.5, reaching two units past the grid on
		// each side.
		xGround.GetComponent<BoxCollider>().center = new Vector3(8f, 0f, 4.5f);
		xGround.GetComponent<BoxCollider>().size = new Vector3(18f, 1f, 11f);
		Make("GameCubes", xField);
		// The cube template has no parent and is not among the returned roots, so Engine.Wake,
		// which needs the object's root loaded, skips it; the game gets it only as itsCubePrefab.
		GameObject xCube = Make("Cube", null, typeof(GameCubeController), typeof(TopCubeMotor));
		GameObject xCubeBody = Make("CubeBody", xCube, typeof(BoxCollider), typeof(CubeClickProbe), typeof(MouseClickReceiver));
		Make("Cube", xCubeBody, typeof(MeshRenderer));
		Make("Face", xCubeBody, typeof(MeshRenderer));

		GameObject xMaster = Make("GameMaster", null, typeof(GameMasterController), typeof(MouseClickDispatcher));

		GameObject xCanvas = Make("GameCanvas", null, typeof(GameUiSetup), typeof(ResultDisplay));
		Set(xCanvas.GetComponent<ResultDisplay>(), "itsAlphaTexture", Blank("ResultMask", 512, 512));
		foreach (var xName in new[] { "ClearImage1", "ClearImage2", "ClearImage3", "DeadendImage", "DeadendCover" }) {
			Make(xName, xCanvas, typeof(Image)).SetActive(false);
		}
		// The buttons are kept by name for the wiring below; MakeButton leaves each one not
		// interactable.
		var xButtons = new Dictionary<string, Button>();
		foreach (var xName in new[] { "QuitButton", "HelpButton", "StartButton", "UndoButton", "UndoAllButton", "RedoButton", "RedoAllButton", "SettingButton", "AudioButton", "WinSizeButton" }) {
			xButtons[xName] = MakeButton(xName, xCanvas);
		}

		GameObject xTitle = Make("Title", null, typeof(GameTitleAction));
		// RectTransform is listed so the object's transform is one and the casts on the next two
		// lines succeed.
		GameObject xTitleImage = Make("TitleImage", xTitle, typeof(RectTransform), typeof(Image));
		((RectTransform)xTitleImage.transform).anchoredPosition = new Vector2(0f, 60f);
		((RectTransform)xTitleImage.transform).sizeDelta = new Vector2(504f, 160f);
		Make("VersionText", xTitle, typeof(TextMeshProUGUI));

		GameObject xClickGuard = Make("ClickGuard", null, typeof(ClickGuardSetup));
		// The panel's colour has zero alpha; GameHost's Usable and IsOpen test whether ClickGuard
		// is active, not this colour.
		Make("GuardPanel", xClickGuard, typeof(Image)).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		xClickGuard.SetActive(false);

		GameObject xHelp = Make("Help", null, typeof(HelpManager), typeof(UiTabButton));
		GameObject xHelpPanel = Make("HelpPanel", xHelp, typeof(Image));
		Make("HelpFrame", xHelpPanel, typeof(Image));
		var xPageButtons = new Button[4];
		for (int xPage = 0; xPage < 4; xPage++) {
			// Plain Buttons, not made by MakeButton, so they start interactable and carry no
			// UiButtonSwitcher; UiTabButton's Awake joins button i to page i.
			xPageButtons[xPage] = Make("PageButton" + (xPage + 1), xHelpPanel, typeof(Image), typeof(Button)).GetComponent<Button>();
		}
		Button xHelpClose = MakeButton("CloseButton", xHelpPanel);
		foreach (var xName in new[] { "HelpContent", "HelpLabel", "PageLabel1", "PageLabel2", "PageLabel3", "PageLabel4" }) {
			Make(xName, xHelpPanel, typeof(Image));
		}
		// Turning the panel off hides its children too, since activeInHierarchy follows the
		// parent.
		xHelpPanel.SetActive(false);
		Set(xHelp.GetComponent<HelpManager>(), "itsAlphaTexture", Blank("HelpMask", 1024, 2048));
		Set(xHelp.GetComponent<HelpManager>(), "itsCloseButton", xHelpClose.GetComponent<UiButtonSwitcher>());
		Set(xHelp.GetComponent<UiTabButton>(), "itsTabButtons", xPageButtons);

		GameObject xSetting = Make("Setting", null, typeof(SettingManager), typeof(AudioVolumeSettingSd), typeof(AudioVolumeManager),
			typeof(AudioSource), typeof(LoopAudio), typeof(ScreenSizeSelectorTg), typeof(CubeFaceManager));
		xSetting.GetComponent<AudioSource>().clip = AudioClip.Create("Tone", 44100, 1, 44100, false);
		xSetting.GetComponent<AudioSource>().volume = 0.5f;
		GameObject xSettingPanel = Make("SettingPanel", xSetting, typeof(Image));

		GameObject xAudioPanel = Make("AudioSetting", xSettingPanel, typeof(Image));
		Make("AudioLabel", xAudioPanel, typeof(Image));
		GameObject xSlider = Make("AudioVolumeSlider", xAudioPanel, typeof(Slider));
		// Values snap to whole numbers up to 1000; the default position of 800 set below falls on
		// that scale.
		xSlider.GetComponent<Slider>().maxValue = 1000f;
		xSlider.GetComponent<Slider>().wholeNumbers = true;
		Make("Background", xSlider, typeof(Image));
		Make("Fill", Make("Fill Area", xSlider), typeof(Image));
		Make("Handle", Make("Handle Slide Area", xSlider), typeof(Image));
		// AudioVolumeSettingSd gets the TextProxy, which writes any text it is handed into this
		// object's TextMeshProUGUI.
		GameObject xVolumeText = Make("VolumeText", xAudioPanel, typeof(TextMeshProUGUI), typeof(TextProxy));
		Button xCloseA = MakeButton("CloseButtonA", xAudioPanel);

		GameObject xWinSizePanel = Make("WinSizeSetting", xSettingPanel, typeof(Image));
		Make("WinSizeLabel", xWinSizePanel, typeof(Image));
		var xSizeToggles = new Toggle[itsWindowSizes.Length];
		for (int xIndex = 0; xIndex < itsWindowSizes.Length; xIndex++) {
			xSizeToggles[xIndex] = MakeToggle("WinSizeToggle" + (xIndex + 1), xWinSizePanel);
		}
		Button xCloseW = MakeButton("CloseButtonW", xWinSizePanel);

		GameObject xOtherPanel = Make("OtherSetting", xSettingPanel, typeof(Image));
		Make("CubeFaceLabel", xOtherPanel, typeof(Image));
		var xFaceToggles = new Toggle[4];
		for (int xIndex = 0; xIndex < 4; xIndex++) {
			xFaceToggles[xIndex] = MakeToggle("CubeFaceToggle" + (xIndex + 1), xOtherPanel);
			xFaceToggles[xIndex].gameObject.AddComponent<UiToggleSwitcher>();
			// Besides the Background and Checkmark from MakeToggle, each face toggle gets its own
			// switcher and a Label image.
			Make("Label", xFaceToggles[xIndex].gameObject, typeof(Image));
		}
		Button xCloseS = MakeButton("CloseButtonS", xOtherPanel);
		// Each sub-panel is turned off on its own, so turning SettingPanel back on shows none of
		// them until one is turned on too.
		xAudioPanel.SetActive(false);
		xWinSizePanel.SetActive(false);
		xOtherPanel.SetActive(false);
		xSettingPanel.SetActive(false);

		var xSettingManager = xSetting.GetComponent<SettingManager>();
		// The close switchers go in the order A, W, S, matching the indices 0, 1 and 2 the Audio,
		// WinSize and Setting buttons pass to OpenSetting below.
		Set(xSettingManager, "itsCloseButton", Array.ConvertAll(new[] { xCloseA, xCloseW, xCloseS }, theButton => theButton.GetComponent<UiButtonSwitcher>()));
		Set(xSetting.GetComponent<AudioVolumeSettingSd>(), "itsAudioVolumeSlider", xSlider.GetComponent<Slider>());
		Set(xSetting.GetComponent<AudioVolumeSettingSd>(), "itsAudioVolumeDisplay", xVolumeText.GetComponent<TextProxy>());
		Set(xSetting.GetComponent<AudioVolumeManager>(), "itsPrefsKey", "UserPrefs_AudioVolume");
		Set(xSetting.GetComponent<AudioVolumeManager>(), "itsDefaultPosition", 800);
		Set(xSetting.GetComponent<ScreenSizeSelectorTg>(), "itsToggles", xSizeToggles);
		Set(xSetting.GetComponent<ScreenSizeSelectorTg>(), "itsSizes", itsWindowSizes);
		var xFaceManager = xSetting.GetComponent<CubeFaceManager>();
		Set(xFaceManager, "itsBaseTextures", new[] { Blank("FaceArt1", 256, 256), Blank("FaceArt2", 256, 256) });
		Set(xFaceManager, "itsAlphaTextures", new[] { Blank("FaceMask1", 256, 256), Blank("FaceMask2", 256, 256) });
		Set(xFaceManager, "itsTextureTable", new[] { new Vector2Int(0, 0), new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(1, 1) });
		Set(xFaceManager, "itsUiToggle", xFaceToggles);

		GameObject xFader = Make("Fader", null, typeof(Image), typeof(BoxCollider2D), typeof(GlobalFader), typeof(FaderSpriteSetup));
		// The Fader's Image starts black and enabled; GameHost treats the opening as done only
		// once this Image is disabled.
		xFader.GetComponent<Image>().color = Color.black;
		// 0.5 of simulated time is 25 steps of Engine.frameTime at 0.02 each.
		Set(xFader.GetComponent<GlobalFader>(), "itsDelayTime", 0.5f);

		var xFieldController = xField.GetComponent<GameFieldController>();
		Set(xFieldController, "itsCubePrefab", xCube);
		Set(xFieldController, "itsCubeFaceManager", xFaceManager);
		Set(xFieldController, "itsResultDisplay", xCanvas.GetComponent<ResultDisplay>());
		Set(xFieldController, "itsCubeMaterialBase", new Material(Shader.Find("Standard")) { name = "CubeMaterial" });
		Set(xFieldController, "itsFaceMaterialBase", new Material(Shader.Find("Standard")) { name = "FaceMaterial" });
		foreach (var xName in new[] { "Start", "Undo", "UndoAll", "Redo", "RedoAll" }) {
			// Field names come from the keys, as itsUndoAllButton from UndoAllButton, and each
			// gets the button's switcher, not the Button.
			Set(xFieldController, "its" + xName + "Button", xButtons[xName + "Button"].GetComponent<UiButtonSwitcher>());
		}
		Set(xFieldController, "itsClickGuard", xClickGuard);

		var xMasterController = xMaster.GetComponent<GameMasterController>();
		Set(xMasterController, "itsGameField", xFieldController);
		Set(xMasterController, "itsGameTitle", xTitle.GetComponent<GameTitleAction>());
		foreach (var xName in new[] { "Quit", "Help", "Setting", "Audio", "WinSize" }) {
			Set(xMasterController, "its" + xName + "Button", xButtons[xName + "Button"].GetComponent<UiButtonSwitcher>());
		}
		Set(xMasterController, "itsBackgroundFader", xCamera.GetComponent<CameraBackgroundFader>());

		// Each button's onClick is joined to the method it calls; nothing fires until the game
		// makes the button interactable.
		xButtons["QuitButton"].onClick.AddListener(xMasterController.CommandQuit);
		xButtons["HelpButton"].onClick.AddListener(xHelp.GetComponent<HelpManager>().OpenHelp);
		xButtons["StartButton"].onClick.AddListener(xFieldController.CommandStart);
		xButtons["UndoButton"].onClick.AddListener(xFieldController.CommandUndo);
		xButtons["UndoAllButton"].onClick.AddListener(xFieldController.CommandUndoAll);
		xButtons["RedoButton"].onClick.AddListener(xFieldController.CommandRedo);
		xButtons["RedoAllButton"].onClick.AddListener(xFieldController.CommandRedoAll);
		xButtons["AudioButton"].onClick.AddListener(() => xSettingManager.OpenSetting(0));
		xButtons["WinSizeButton"].onClick.AddListener(() => xSettingManager.OpenSetting(1));
		xButtons["SettingButton"].onClick.AddListener(() => xSettingManager.OpenSetting(2));
		xHelpClose.onClick.AddListener(xHelp.GetComponent<HelpManager>().CloseHelp);
		foreach (var xClose in new[] { xCloseA, xCloseW, xCloseS }) { xClose.onClick.AddListener(xSettingManager.CloseSetting); }
		xSlider.GetComponent<Slider>().onValueChanged.AddListener(xSetting.GetComponent<AudioVolumeSettingSd>().ChangeAudioVolume);
		for (int xIndex = 0; xIndex < 4; xIndex++) {
			int xFace = xIndex;
			// xFace copies the loop index so each lambda keeps its own value; capturing xIndex
			// would leave all four seeing 4. The new value is ignored, so turning a toggle off
			// calls SetCubeFace too.
			xFaceToggles[xIndex].onValueChanged.AddListener(theValue => xFaceManager.SetCubeFace(xFace));
		}

		// This order is the order Engine.Load wakes the roots, Sprites first and Fader last.
		return new List<GameObject> { xSprites, xAudio, xCameraRig, xField, xMaster, xCanvas, xTitle, xClickGuard, xHelp, xSetting, xFader };
	}

	private static GameObject Make(string theName, GameObject theParent, params Type[] theComponents) {
		var xObject = new GameObject(theName, theComponents);
		if (theParent != null) { xObject.transform.SetParent(theParent.transform); }
		return xObject;
	}

	/// <summary>
	/// A button of the scene: not usable until the game turns it on.
	/// </summary>
	private static Button MakeButton(string theName, GameObject theParent) {
		Button xButton = Make(theName, theParent, typeof(Image), typeof(Button), typeof(UiButtonSwitcher)).GetComponent<Button>();
		// Nothing can press it until game code turns it on through its UiButtonSwitcher.
		xButton.interactable = false;
		return xButton;
	}

	private static Toggle MakeToggle(string theName, GameObject theParent) {
		GameObject xToggle = Make(theName, theParent, typeof(Toggle));
		// Background with Checkmark under it matches the paths UiSpriteUtil.SetupTogglesT looks
		// up.
		Make("Checkmark", Make("Background", xToggle, typeof(Image)), typeof(Image));
		return xToggle.GetComponent<Toggle>();
	}

	private static Texture2D Blank(string theName, int theWidth, int theHeight) {
		return new Texture2D(theWidth, theHeight) { name = theName };
	}

	/// <summary>
	/// Sets a [SerializeField] private, as Unity's loader does.
	/// </summary>
	private static void Set(object theComponent, string theField, object theValue) {
		// A private field declared in a base class is not found; a missing field gives null and
		// SetValue then throws, as it does for a value of the wrong type.
		FieldInfo xField = theComponent.GetType().GetField(theField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		xField.SetValue(theComponent, theValue);
	}
}
