using System;
using UnityEngine;

/// <summary>
/// While active, a mouse-button press casts a ray from the main camera through the pointer and goes
/// through the receivers it hits, nearest first: type 0 is passed over, the first type 1 takes the
/// button, and a type 2 stops the search.
/// </summary>
public class MouseClickDispatcher : MonoBehaviour {

	private bool itsActiveFlag;

	public void SetActive(bool theValue) {
		itsActiveFlag = theValue;
	}

	private void Update() {
		if (itsActiveFlag) {
			// 0 is the left button, 1 the right.
			for (int xButton = 0; xButton < 2; xButton++) {
				if (Input.GetMouseButtonDown(xButton)) { Dispatch(xButton); }
			}
		}
	}

	private void Dispatch(int theButton) {
		RaycastHit[] xHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
		Array.Sort(xHits, (theOne, theTwo) => theOne.distance.CompareTo(theTwo.distance));
		foreach (var xHit in xHits) {
			MouseClickReceiver xReceiver = xHit.collider.GetComponent<MouseClickReceiver>();
			if (xReceiver == null) { continue; }
			if (xReceiver.RefTargetType() == 1) {
				xReceiver.Click(theButton);
				break;
			}
			if (xReceiver.RefTargetType() == 2) { break; }
		}
	}
}
