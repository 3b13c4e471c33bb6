/*
 * Passes mouse clicks on the ground to one registered callback, but only while SetActive has
 * switched the probe on; SetActive also sets the receiver's target type to 1 or 0.
 */
using System;
using UnityEngine;

public class GroundClickProbe : MonoBehaviour {
	private MouseClickReceiver itsReceiver;
	private bool itsActiveFlag;
	private Action<int> itsClickSignal;

	private void Awake() {
		itsReceiver = GetComponent<MouseClickReceiver>();
		itsReceiver.SetDelegate(MouseClicked, null, null, null);
	}

	private void MouseClicked(int theButton) {
		if (itsActiveFlag) { itsClickSignal(theButton); }
	}

	public void SetActive(bool theValue) {
		itsActiveFlag = theValue;
		itsReceiver.SetTargetType(itsActiveFlag ? 1 : 0);
	}

	public void SetDelegate(Action<int> theClickSignal) {
		itsClickSignal = theClickSignal;
	}

}
