using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window-size toggles: picking toggle i sets the window to size i. They are usable only while the
/// window-size panel is open.
/// </summary>
public class ScreenSizeSelectorTg : MonoBehaviour {

	[SerializeField] private Toggle[] itsToggles = null;
	[SerializeField] private Vector2Int[] itsSizes = null;

	private void Awake() {
		for (int xIndex = 0; xIndex < itsToggles.Length; xIndex++) {
			int xSize = xIndex;
			itsToggles[xIndex].onValueChanged.AddListener(theValue => { if (theValue) { SelectSize(xSize); } });
			if (itsSizes[xIndex].x == Screen.width && itsSizes[xIndex].y == Screen.height) { ShowSize(xIndex); }
		}
		SetOperationAvail(false);
	}

	public void SetOperationAvail(bool theValue) {
		foreach (var xToggle in itsToggles) { xToggle.interactable = theValue; }
	}

	private void SelectSize(int theIndex) {
		Screen.SetResolution(itsSizes[theIndex].x, itsSizes[theIndex].y, false);
		ShowSize(theIndex);
	}

	/// <summary>
	/// Only the toggle of the size in use stays on.
	/// </summary>
	private void ShowSize(int theIndex) {
		for (int xIndex = 0; xIndex < itsToggles.Length; xIndex++) { itsToggles[xIndex].SetIsOnWithoutNotify(xIndex == theIndex); }
	}
}
