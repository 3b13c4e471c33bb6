// Stands in for Unity's UnityEngine maths: vectors, rectangles, colours, Mathf and Random, computed
// as Unity defines them.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float theX, float theY) {
			x = theX;
			y = theY;
		}

		public static Vector2 Lerp(Vector2 theFrom, Vector2 theTo, float theRate) {
			theRate = Mathf.Clamp01(theRate);
			return new Vector2(theFrom.x + (theTo.x - theFrom.x) * theRate, theFrom.y + (theTo.y - theFrom.y) * theRate);
		}

		public static implicit operator Vector3(Vector2 theVector) {
			return new Vector3(theVector.x, theVector.y);
		}

		public override string ToString() {
			return $"({x:F2}, {y:F2})";
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float theX, float theY, float theZ = 0f) {
			x = theX;
			y = theY;
			z = theZ;
		}

		public static Vector3 operator +(Vector3 theOne, Vector3 theTwo) {
			return new Vector3(theOne.x + theTwo.x, theOne.y + theTwo.y, theOne.z + theTwo.z);
		}

		public static Vector3 operator -(Vector3 theOne, Vector3 theTwo) {
			return new Vector3(theOne.x - theTwo.x, theOne.y - theTwo.y, theOne.z - theTwo.z);
		}

		public static implicit operator Vector2(Vector3 theVector) {
			return new Vector2(theVector.x, theVector.y);
		}

		public override string ToString() {
			return $"({x:F2}, {y:F2}, {z:F2})";
		}
	}

	public struct Vector4 {
		public float x, y, z, w;

		public Vector4(float theX, float theY, float theZ, float theW) {
			x = theX;
			y = theY;
			z = theZ;
			w = theW;
		}
	}

	public struct Vector2Int {
		public int x, y;

		public Vector2Int(int theX, int theY) {
			x = theX;
			y = theY;
		}
	}

	public struct Rect {
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float theX, float theY, float theWidth, float theHeight) {
			x = theX;
			y = theY;
			width = theWidth;
			height = theHeight;
		}

		/// <summary>
		/// Lower edges inside, upper edges outside, as in Unity.
		/// </summary>
		public bool Contains(Vector3 thePoint) {
			return x <= thePoint.x && thePoint.x < x + width && y <= thePoint.y && thePoint.y < y + height;
		}

		public override string ToString() {
			return $"({x:F0}, {y:F0}, {width:F0}, {height:F0})";
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float theR, float theG, float theB, float theA = 1f) {
			r = theR;
			g = theG;
			b = theB;
			a = theA;
		}

		public static Color black => new Color(0f, 0f, 0f, 1f);

		public static Color white => new Color(1f, 1f, 1f, 1f);

		public static Color Lerp(Color theFrom, Color theTo, float theRate) {
			theRate = Mathf.Clamp01(theRate);
			return new Color(theFrom.r + (theTo.r - theFrom.r) * theRate, theFrom.g + (theTo.g - theFrom.g) * theRate,
				theFrom.b + (theTo.b - theFrom.b) * theRate, theFrom.a + (theTo.a - theFrom.a) * theRate);
		}

		public static implicit operator Color(Color32 theColor) {
			return new Color(theColor.r / 255f, theColor.g / 255f, theColor.b / 255f, theColor.a / 255f);
		}

		public static implicit operator Color32(Color theColor) {
			static byte ToByte(float theValue) => (byte)Mathf.Round(Mathf.Clamp01(theValue) * 255f);
			return new Color32(ToByte(theColor.r), ToByte(theColor.g), ToByte(theColor.b), ToByte(theColor.a));
		}

		public override string ToString() {
			return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte theR, byte theG, byte theB, byte theA) {
			r = theR;
			g = theG;
			b = theB;
			a = theA;
		}
	}

	public static class Mathf {
		public static float Min(float theOne, float theTwo) => theOne < theTwo ? theOne : theTwo;

		public static float Max(float theOne, float theTwo) => theOne > theTwo ? theOne : theTwo;

		public static int Max(int theOne, int theTwo) => theOne > theTwo ? theOne : theTwo;

		public static float Clamp(float theValue, float theMin, float theMax) => theValue < theMin ? theMin : theValue > theMax ? theMax : theValue;

		public static int Clamp(int theValue, int theMin, int theMax) => theValue < theMin ? theMin : theValue > theMax ? theMax : theValue;

		public static float Clamp01(float theValue) => Clamp(theValue, 0f, 1f);

		public static float Lerp(float theFrom, float theTo, float theRate) => theFrom + (theTo - theFrom) * Clamp01(theRate);

		public static float Pow(float theBase, float thePower) => (float)Math.Pow(theBase, thePower);

		public static float Log(float theValue, float theBase) => (float)Math.Log(theValue, theBase);

		public static float Sqrt(float theValue) => (float)Math.Sqrt(theValue);

		public static float Round(float theValue) => (float)Math.Round(theValue);

		/// <summary>
		/// Halves go to the even number, as in Unity.
		/// </summary>
		public static int RoundToInt(float theValue) => (int)Math.Round(theValue);
	}

	public static class Random {
		private static readonly System.Random itsRandom = new System.Random();

		/// <summary>
		/// A value from theMin up to theMax.
		/// </summary>
		public static float Range(float theMin, float theMax) {
			// Unity's float Range can return theMax; NextDouble stays below 1, so here theMax
			// comes back only when the cast to float rounds the draw up to 1.
			return theMin + (theMax - theMin) * (float)itsRandom.NextDouble();
		}

		/// <summary>
		/// The upper end is left out; with equal ends the lower one comes back.
		/// </summary>
		public static int Range(int theMin, int theMax) {
			return theMax <= theMin ? theMin : itsRandom.Next(theMin, theMax);
		}
	}
}
