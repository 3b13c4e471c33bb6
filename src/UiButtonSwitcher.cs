using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the Button beside it on or off.
/// </summary>
public class UiButtonSwitcher : MonoBehaviour {

	public void SetInteractable(bool theValue) {
		GetComponent<Button>().interactable = theValue;
	}
}
