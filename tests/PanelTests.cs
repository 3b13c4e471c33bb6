/*
 * Plays each panel job through a fresh Session by sending input lines and then checking the scene:
 * help pages, the volume slider, window size, cube-face styles, quit, the pointer-driven camera
 * and the title. Several tests close the first Session and launch a second one on the same prefs
 * file to check what was saved and restored. The face test fetches the private texture arrays of
 * CubeFaceManager through Art and overwrites them with known pixels before it compares the built
 * texture.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The panel jobs, each played through the start with the README's input lines.
/// </summary>
public class PanelTests {

	[Fact]
	public void HelpOpensAtTheCurrentPageTurnsPagesAndClosesBackToTheGame() {
		using var xSession = new Session();
		Image xContent = xSession.Get<Image>("Help/HelpPanel/HelpContent");
		xSession.Run("press GameCanvas/HelpButton");
		Assert.True(xSession.Shown("Help/HelpPanel"));
		// Pages are 512-pixel bands of one sprite: page n sits at rect y 1536 − (n − 1)·512, so
		// page 1 is 1536 and page 4 is 0.
		Assert.Equal(1536f, xContent.sprite.rect.y);
		for (int xPage = 1; xPage <= 4; xPage++) {
			xSession.Run("press Help/HelpPanel/PageButton" + xPage);
			Assert.Equal(1536f - (xPage - 1) * 512f, xContent.sprite.rect.y);
		}
		xSession.Run("press Help/HelpPanel/CloseButton");
		Assert.False(xSession.Shown("Help/HelpPanel"));
		Assert.False(xSession.Get<Image>("Fader").enabled);
		// After closing on page 4, reopening shows rect y 0, so the panel keeps the last page
		// instead of going back to page 1.
		xSession.Run("press GameCanvas/HelpButton");
		Assert.Equal(0f, xContent.sprite.rect.y);
		Assert.True(xSession.Get<Button>("Help/HelpPanel/CloseButton").interactable);
	}

	[Fact]
	public void VolumeSliderPlaysTheToneSetsSavesAndRestoresTheVolumeAndCloseLocksIt() {
		const string SLIDER = "Setting/SettingPanel/AudioSetting/AudioVolumeSlider";
		// Curve at position 500: (√101 − 1)/100 ≈ 0.0905.
		float xVolume = (Mathf.Sqrt(101f) - 1f) / 100f;
		string xPrefs;
		using (var xSession = new Session()) {
			xPrefs = xSession.itsPrefs;
			xSession.Run("press GameCanvas/AudioButton");
			Assert.Contains("sound: Tone", xSession.Run("drag " + SLIDER + " 500"));
			Assert.Equal(xVolume, AudioListener.volume, 0.0005f);
			Assert.Equal("50", xSession.Get<TextMeshProUGUI>("Setting/SettingPanel/AudioSetting/VolumeText").text);
			Assert.False(xSession.Get<AudioSource>("Setting").isPlaying);
			Assert.Equal(0f, xSession.Get<AudioSource>("Setting").volume);
			xSession.Run("press Setting/SettingPanel/AudioSetting/CloseButtonA");
			// Closing the panel makes the slider non-interactive, so the later drag to 900 is
			// rejected and the saved position stays 500.
			Assert.False(xSession.Get<Slider>(SLIDER).interactable);
			Assert.Contains("can't be clicked now", xSession.Run("drag " + SLIDER + " 900"));
		}
		Assert.Contains("UserPrefs_AudioVolume\tint\t500", File.ReadAllText(xPrefs));
		using (var xSecond = new Session(xPrefs)) {
			Assert.Equal(xVolume, AudioListener.volume, 0.0005f);
			Assert.Equal(500f, xSecond.Get<Slider>(SLIDER).value);
		}
	}

	[Fact]
	public void WindowSizeTogglePicksTheSizeAndCloseLocksTheToggles() {
		const string PANEL = "Setting/SettingPanel/WinSizeSetting/";
		using var xSession = new Session();
		xSession.Run("press GameCanvas/WinSizeButton", "press " + PANEL + "WinSizeToggle1");
		Assert.Equal((960, 540), (Screen.width, Screen.height));
		Assert.False(xSession.Get<Toggle>(PANEL + "WinSizeToggle2").isOn);
		xSession.Run("press " + PANEL + "CloseButtonW");
		// Once the panel is closed, all three toggles are locked, so pressing toggle 3 leaves the
		// size at 960×540.
		Assert.All(new[] { 1, 2, 3 }, theIndex => Assert.False(xSession.Get<Toggle>(PANEL + "WinSizeToggle" + theIndex).interactable));
		Assert.Contains("can't be clicked now", xSession.Run("press " + PANEL + "WinSizeToggle3"));
		Assert.Equal((960, 540), (Screen.width, Screen.height));
	}

	[Fact]
	public void FaceTogglesTextureAll36FacesAndTheSavedStyleStepsByKeyAtTheNextLaunch() {
		const string PANEL = "Setting/SettingPanel/OtherSetting/CubeFaceToggle";
		string xPrefs;
		using (var xSession = new Session()) {
			xPrefs = xSession.itsPrefs;
			Texture2D[] xBases = Art(xSession, "itsBaseTextures"), xMasks = Art(xSession, "itsAlphaTextures");
			for (int xIndex = 0; xIndex < 2; xIndex++) {
				// Each texture has 256×256 = 65536 pixels. Bases get a red that varies by pixel
				// and a blue equal to the index, and masks get a red taken from the row plus 7 per
				// index, so every pairing of base and mask gives a different result.
				xBases[xIndex].SetPixels32(Enumerable.Range(0, 65536).Select(theAt => new Color32((byte)(theAt + xIndex), 9, (byte)xIndex, 0)).ToArray());
				xMasks[xIndex].SetPixels32(Enumerable.Range(0, 65536).Select(theAt => new Color32((byte)(theAt / 256 + 7 * xIndex), 0, 0, 255)).ToArray());
			}
			Material[] xFaces = Enumerable.Range(0, 144).Select(theId => xSession.Get<MeshRenderer>(Session.CubePath(theId) + "/CubeBody/Face").material).Distinct().ToArray();
			Assert.Equal(36, xFaces.Length);
			Texture xFirst = xFaces[0].mainTexture;
			xSession.Run("press GameCanvas/SettingButton", "key Face");
			Assert.True(xSession.Get<Toggle>(PANEL + "1").isOn);
			Assert.False(xSession.Get<Toggle>(PANEL + "1").interactable);
			Assert.Same(xFirst, xFaces[0].mainTexture);
			// Each entry is a toggle number with the base and mask indices expected for it: toggle
			// 4 uses base 1 with mask 1, toggle 2 uses base 0 with mask 1, and toggle 3 uses base
			// 1 with mask 0.
			foreach (var (xStyle, xBase, xMask) in new[] { (4, 1, 1), (2, 0, 1), (3, 1, 0) }) {
				xSession.Run("press " + PANEL + xStyle);
				Color32[] xWanted = xBases[xBase].GetPixels32();
				Color32[] xMaskPixels = xMasks[xMask].GetPixels32();
				// The expected alpha is 255 minus the mask's red, and the base colour is kept; in
				// row 0 of mask 1 the red is 7, which gives an alpha of 248.
				for (int xAt = 0; xAt < xWanted.Length; xAt++) { xWanted[xAt].a = (byte)(255 - xMaskPixels[xAt].r); }
				var xTexture = (Texture2D)xFaces[0].mainTexture;
				Assert.Equal((256, 256), (xTexture.width, xTexture.height));
				Assert.Equal(xWanted, xTexture.GetPixels32());
				Assert.All(xFaces, theFace => Assert.Same(xTexture, theFace.mainTexture));
			}
			xSession.Run("press Setting/SettingPanel/OtherSetting/CloseButtonS");
		}
		// Toggle n saves style n − 1, so toggle 3, pressed last, saves 2; at the next launch the
		// Face key steps 2 to 3, which selects toggle 4.
		Assert.Contains("UserPrefs_CubeFace\tint\t2", File.ReadAllText(xPrefs));
		using (var xSecond = new Session(xPrefs)) {
			xSecond.Run("key Face", "press GameCanvas/SettingButton");
			Assert.True(xSecond.Get<Toggle>(PANEL + "4").isOn);
		}
	}

	/// <summary>
	/// Reads a private instance field of the CubeFaceManager on the Setting object by reflection;
	/// theField must name a Texture2D array.
	/// </summary>
	private static Texture2D[] Art(Session theSession, string theField) {
		FieldInfo xField = typeof(CubeFaceManager).GetField(theField, BindingFlags.Instance | BindingFlags.NonPublic);
		return (Texture2D[])xField.GetValue(theSession.Get<CubeFaceManager>("Setting"));
	}

	[Fact]
	public void QuitLocksTheButtonsHidesTheBoardFadesToBlackAndEnds() {
		using var xSession = new Session();
		// Calls the host directly because Session.Run drops its result; pressing quit makes it
		// return false.
		Assert.False(xSession.itsHost.Run("press GameCanvas/QuitButton"));
		Assert.True(Engine.quitRequested);
		Assert.All(new[] { "Quit", "Help", "Setting", "Audio", "WinSize", "Start" }, theName => Assert.False(xSession.Get<Button>("GameCanvas/" + theName + "Button").interactable));
		Assert.All(Enumerable.Range(0, 144), theId => Assert.False(xSession.Shown(Session.CubePath(theId) + "/CubeBody")));
		Assert.True(xSession.Get<Image>("Fader").enabled);
		Assert.Equal(Color.black, xSession.Get<Image>("Fader").color);
		Assert.Equal(Color.black, xSession.Get<Camera>("CameraRig/Main Camera").backgroundColor);
	}

	[Fact]
	public void PointerOnTheScreenMovesAndTiltsTheCameraAndOffItDriftsBack() {
		using var xSession = new Session();
		Transform xRig = xSession.Find("CameraRig").transform, xCamera = xSession.Find("CameraRig/Main Camera").transform;
		xSession.Run("point 1200 648");
		// The rig and the camera move to points between their limits, at fractions 0.9 and 0.9375
		// of the way.
		Assert.Equal(Mathf.Lerp(-2.58f, 2.57f, 0.9f), xRig.localPosition.z, 0.001f);
		Assert.Equal(98f, xRig.localEulerAngles.x, 0.001f);
		Assert.Equal(Mathf.Lerp(-2.9f, 2.3f, 0.9375f), xCamera.localPosition.x, 0.001f);
		Assert.Equal(-8.75f, xCamera.localEulerAngles.y, 0.001f);
		// With the pointer off the screen, two seconds bring both back near their rest values,
		// within the tolerances given.
		xSession.Run("point -10 -10", "wait 2");
		Assert.Equal(-0.005f, xRig.localPosition.z, 0.02f);
		Assert.Equal(90f, xRig.localEulerAngles.x, 0.05f);
		Assert.Equal(-0.3f, xCamera.localPosition.x, 0.02f);
		Assert.Equal(0f, xCamera.localEulerAngles.y, 0.05f);
	}

	[Fact]
	public void TitleMovesToItsCornerAndTheVersionTurnsGreyAfterAMinute() {
		using var xSession = new Session();
		var xTitle = (RectTransform)xSession.Find("Title/TitleImage").transform;
		Assert.Equal(new Vector2(-412f, 275f), xTitle.anchoredPosition);
		Assert.Equal(new Vector2(126f, 40f), xTitle.sizeDelta);
		var xVersion = xSession.Get<TextMeshProUGUI>("Title/VersionText");
		Assert.Equal("1.0.0", xVersion.text);
		// The version text is still white at 55 s and has turned grey by 75 s.
		xSession.Run("wait 55");
		Assert.Equal(Color.white, xVersion.color);
		xSession.Run("wait 20");
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f), xVersion.color);
	}
}
