using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the UI controls their sprites, as GameSpriteProvider cuts them.
/// </summary>
public static class UiSpriteUtil {

	/// <summary>
	/// A button takes the 4 sprites from theStart on: normal, highlighted, pressed, disabled.
	/// </summary>
	public static void SetupButtonS(this Transform theButton, Sprite[] theSprites, int theStart) {
		theButton.GetComponent<Image>().sprite = theSprites[theStart];
		SpriteState xState = new SpriteState();
		xState.highlightedSprite = theSprites[theStart + 1];
		xState.pressedSprite = theSprites[theStart + 2];
		xState.disabledSprite = theSprites[theStart + 3];
		theButton.GetComponent<Button>().spriteState = xState;
	}

	/// <summary>
	/// Every toggle under thePanel, hidden ones too, takes the box (0) and the check mark (1).
	/// </summary>
	public static void SetupTogglesT(Transform thePanel, Sprite[] theSprites) {
		foreach (var xToggle in thePanel.GetComponentsInChildren<Toggle>(true)) {
			xToggle.transform.Find("Background").GetComponent<Image>().sprite = theSprites[0];
			xToggle.transform.Find("Background/Checkmark").GetComponent<Image>().sprite = theSprites[1];
		}
	}

	/// <summary>
	/// The slider's track (0), its fill (1) and its handle (2).
	/// </summary>
	public static void SetupSliderT(Transform theSlider, Sprite[] theSprites) {
		theSlider.Find("Background").GetComponent<Image>().sprite = theSprites[0];
		theSlider.Find("Fill Area/Fill").GetComponent<Image>().sprite = theSprites[1];
		theSlider.Find("Handle Slide Area/Handle").GetComponent<Image>().sprite = theSprites[2];
	}
}
