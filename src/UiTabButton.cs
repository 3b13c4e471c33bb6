using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of tab buttons: a click on the button at index i hands page i to the delegate.
/// </summary>
public class UiTabButton : MonoBehaviour {

	[SerializeField] private Button[] itsTabButtons = null;

	private Action<int> itsPageSignal;

	private void Awake() {
		for (int xIndex = 0; xIndex < itsTabButtons.Length; xIndex++) {
			int xPage = xIndex;
			itsTabButtons[xIndex].onClick.AddListener(() => { if (itsPageSignal != null) { itsPageSignal(xPage); } });
		}
	}

	public void SetDelegate(Action<int> thePageSignal) {
		itsPageSignal = thePageSignal;
	}
}
