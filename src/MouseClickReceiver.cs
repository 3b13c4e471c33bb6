using System;
using UnityEngine;

/// <summary>
/// Sits beside a collider and takes the clicks MouseClickDispatcher hands it. Target type 0 lets a
/// click pass to what lies behind, 1 takes it, 2 stops it without taking it.
/// </summary>
public class MouseClickReceiver : MonoBehaviour {

	private Action<int> itsClickSignal;
	private int itsTargetType;

	/// <summary>
	/// Only the click signal is used; the press, release and hold signals are declared for callers
	/// that would want them.
	/// </summary>
	public void SetDelegate(Action<int> theClickSignal, Action<int> thePressSignal, Action<int> theReleaseSignal, Action<int> theHoldSignal) {
		itsClickSignal = theClickSignal;
	}

	public void SetTargetType(int theTargetType) {
		itsTargetType = theTargetType;
	}

	public int RefTargetType() {
		return itsTargetType;
	}

	public void Click(int theButton) {
		if (itsClickSignal != null) { itsClickSignal(theButton); }
	}
}
