/*
 * Checks, each in its own Session, the volume curve and its position clamp, the clamping of stored
 * volume and face values read at launch, and the fader's rules. Stored values are written into a
 * fresh prefs file before launch, and the fader test swaps Console.Error for a StringWriter so
 * that denial messages can be counted.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules of the volume curve, the cube-face index and the fader that the panel jobs rest on.
/// </summary>
public class PanelRuleTests {

	/// <summary>
	/// Maps position p to (101^(p/1000) − 1)/100 clamped to 0..1: 0 gives 0, 1000 gives (101 −
	/// 1)/100 = 1, and 500 gives (√101 − 1)/100 ≈ 0.0905.
	/// </summary>
	private static float Curve(int thePosition) => Mathf.Clamp01((Mathf.Pow(101f, thePosition / 1000f) - 1f) / 100f);

	[Fact]
	public void VolumeFollowsTheCurveOverPositionsClampedToZeroToAThousandAndLinearToPositionInvertsIt() {
		using var xSession = new Session();
		var xManager = xSession.Get<AudioVolumeManager>("Setting");
		// Each pair is a requested position and the one the manager keeps, so -50 becomes 0 and
		// 1500 becomes 1000; LinearToPosition must turn the volume back into the kept position.
		foreach (var (xPosition, xKept) in new[] { (-50, 0), (0, 0), (1, 1), (500, 500), (999, 999), (1000, 1000), (1500, 1000) }) {
			xManager.SetVolumePosition(xPosition);
			Assert.Equal(xKept, xManager.RefVolumePosition());
			Assert.Equal(Curve(xKept), AudioListener.volume, 0.00001f);
			Assert.Equal(xKept, xManager.LinearToPosition(AudioListener.volume));
		}
	}

	[Theory]
	[InlineData(-300, 0)]
	[InlineData(5000, 1000)]
	public void StoredVolumeOutOfRangeIsClampedOnLaunch(int theStored, int theKept) {
		string xPrefs = Session.NewPrefs();
		File.WriteAllText(xPrefs, "UserPrefs_AudioVolume\tint\t" + theStored + "\n");
		using var xSession = new Session(xPrefs);
		Assert.Equal(Curve(theKept), AudioListener.volume, 0.00001f);
		Assert.Equal(theKept, xSession.Get<Slider>("Setting/SettingPanel/AudioSetting/AudioVolumeSlider").value);
		// The text shows the position divided by ten with integer division, so 1000 shows 100.
		Assert.Equal((theKept / 10).ToString(), xSession.Get<TextMeshProUGUI>("Setting/SettingPanel/AudioSetting/VolumeText").text);
	}

	[Fact]
	public void StoredFaceOutsideTheTableIsResetToZeroAndTheFaceKeyWrapsFromThreeToZero() {
		const string TOGGLE1 = "Setting/SettingPanel/OtherSetting/CubeFaceToggle1";
		// A stored 4 is reset to 0 at launch, while a stored 3 is stepped once by the Face key and
		// wraps to 0; both leave toggle 1 on and 0 saved.
		foreach (var (xStored, xLine) in new[] { (4, "wait 0"), (3, "key Face") }) {
			string xPrefs = Session.NewPrefs();
			File.WriteAllText(xPrefs, "UserPrefs_CubeFace\tint\t" + xStored + "\n");
			using (var xSession = new Session(xPrefs)) {
				xSession.Run(xLine, "press GameCanvas/SettingButton");
				Assert.True(xSession.Get<Toggle>(TOGGLE1).isOn);
			}
			Assert.Contains("UserPrefs_CubeFace\tint\t0", File.ReadAllText(xPrefs));
		}
	}

	[Fact]
	public void FaderTakesFadeOutOnlyWhenOpenAndFadeInOnlyWhenClosedAndCallsARefusedCallbackAtOnce() {
		TextWriter xError = Console.Error;
		var xDenied = new StringWriter();
		int xIn = 0, xOut = 0, xRefused = 0;
		Console.SetError(xDenied);
		try {
			using var xSession = new Session();
			// At launch FadeIn is refused and its callback runs at once; the first FadeOut is
			// taken, and a second FadeOut right after it is refused.
			GlobalFader.FadeIn(0.25f, () => xRefused++);
			GlobalFader.FadeOut(0.25f, () => xOut++);
			GlobalFader.FadeOut(0.25f, () => xRefused++);
			Assert.Equal((0, 2), (xOut, xRefused));
			xSession.Run("wait 1");
			Assert.Equal(1, xOut);
			Assert.True(xSession.Get<Image>("Fader").enabled);
			GlobalFader.FadeOut(0.25f, () => xRefused++);
			GlobalFader.FadeIn(0.25f, () => xIn++);
			GlobalFader.FadeIn(0.25f, () => xRefused++);
			Assert.Equal((0, 4), (xIn, xRefused));
			xSession.Run("wait 1");
			Assert.Equal(1, xIn);
			Assert.False(xSession.Get<Image>("Fader").enabled);
		} finally {
			Console.SetError(xError);
		}
		Assert.Equal(2, Regex.Matches(xDenied.ToString(), "GlobalFader: FadeIn denied").Count);
		Assert.Equal(2, Regex.Matches(xDenied.ToString(), "GlobalFader: FadeOut denied").Count);
	}
}
