using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the Toggle beside it on or off.
/// </summary>
public class UiToggleSwitcher : MonoBehaviour {

	public void SetInteractable(bool theValue) {
		GetComponent<Toggle>().interactable = theValue;
	}
}
