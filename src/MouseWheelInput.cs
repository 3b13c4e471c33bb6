using System;
using UnityEngine;

/// <summary>
/// Hands each frame's non-zero wheel movement to its delegate: up is positive, down negative.
/// </summary>
public class MouseWheelInput : MonoBehaviour {

	private Action<float> itsWheelSignal;

	public void SetDelegate(Action<float> theWheelSignal) {
		itsWheelSignal = theWheelSignal;
	}

	private void Update() {
		float xDelta = Input.mouseScrollDelta.y;
		if (xDelta != 0.0f && itsWheelSignal != null) { itsWheelSignal(xDelta); }
	}
}
