using UnityEngine;

/// <summary>
/// A permutation of 0 to n-1, shuffled anew by ShuffleOrder.
/// </summary>
public class RandomOrder {

	private int[] itsOrder;

	public RandomOrder(int theCount) {
		itsOrder = new int[theCount];
		for (int xIndex = 0; xIndex < theCount; xIndex++) { itsOrder[xIndex] = xIndex; }
	}

	public int this[int theIndex] => itsOrder[theIndex];

	/// <summary>
	/// Fisher-Yates: each entry swaps with one drawn from those not yet placed.
	/// </summary>
	public void ShuffleOrder() {
		for (int xIndex = itsOrder.Length - 1; 0 < xIndex; xIndex--) {
			int xOther = Random.Range(0, xIndex + 1);
			(itsOrder[xIndex], itsOrder[xOther]) = (itsOrder[xOther], itsOrder[xIndex]);
		}
	}
}
