/*
 * Extension methods on RectTransform that read and write anchoredPosition and sizeDelta, setting
 * the size one axis at a time.
 */
using UnityEngine;

/// <summary>
/// A RectTransform's anchored position and size, one axis at a time.
/// </summary>
public static class RectTransformUtil {

	public static Vector2 GetPosition(this RectTransform theRect) {
		return theRect.anchoredPosition;
	}

	public static void SetPosition(this RectTransform theRect, Vector2 thePosition) {
		theRect.anchoredPosition = thePosition;
	}

	public static float GetSizeX(this RectTransform theRect) {
		return theRect.sizeDelta.x;
	}

	public static float GetSizeY(this RectTransform theRect) {
		return theRect.sizeDelta.y;
	}

	/// <summary>
	/// sizeDelta hands back a copy, so the whole vector is replaced, keeping y; assigning
	/// sizeDelta.x alone does not compile.
	/// </summary>
	public static void SetSizeX(this RectTransform theRect, float theSize) {
		theRect.sizeDelta = new Vector2(theSize, theRect.sizeDelta.y);
	}

	public static void SetSizeY(this RectTransform theRect, float theSize) {
		theRect.sizeDelta = new Vector2(theRect.sizeDelta.x, theSize);
	}
}
