// Stands in for Unity's UnityEngine rendering and physics, with no renderer: textures keep their
// pixels, and the camera is a plain fixed top-down view whose rays go straight down.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum TextureFormat { RGBA32 }

	public enum SpriteMeshType { FullRect }

	public class Shader : Object {
		public static Shader Find(string theName) {
			// Any name gives a new Shader here; Unity gives null for a shader it cannot find.
			return new Shader { name = theName };
		}
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		private Color32[] itsPixels;

		public Texture2D(int theWidth, int theHeight) {
			width = theWidth;
			height = theHeight;
			itsPixels = new Color32[theWidth * theHeight];
		}

		public Texture2D(int theWidth, int theHeight, TextureFormat theFormat, bool theMipChain) : this(theWidth, theHeight) { }

		public Color32[] GetPixels32() {
			return (Color32[])itsPixels.Clone();
		}

		public void SetPixels32(Color32[] thePixels) {
			if (thePixels.Length != itsPixels.Length) { throw new ArgumentException("SetPixels32: wrong pixel count"); }
			itsPixels = (Color32[])thePixels.Clone();
		}

		/// <summary>
		/// Would upload the pixels to the graphics card; there is none.
		/// </summary>
		public void Apply() { }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D theTexture, Rect theRect, Vector2 thePivot, float thePixelsPerUnit, uint theExtrude, SpriteMeshType theMeshType) {
			return Create(theTexture, theRect, thePivot, thePixelsPerUnit, theExtrude, theMeshType, new Vector4());
		}

		public static Sprite Create(Texture2D theTexture, Rect theRect, Vector2 thePivot, float thePixelsPerUnit, uint theExtrude, SpriteMeshType theMeshType, Vector4 theBorder) {
			// Only the texture and rect are kept; Unity's sprite also keeps its pivot, pixels per
			// unit and border.
			return new Sprite { texture = theTexture, rect = theRect };
		}

		public override string ToString() {
			return (texture ? texture.name : "?") + rect;
		}
	}

	public class Material : Object {
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Material(Shader theShader) {
			name = theShader.name;
		}

		public Material(Material theSource) {
			name = theSource.name;
			color = theSource.color;
			mainTexture = theSource.mainTexture;
			mainTextureOffset = theSource.mainTextureOffset;
		}
	}

	public class MeshRenderer : Component {
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 theOrigin, Vector3 theDirection) {
			origin = theOrigin;
			direction = theDirection;
		}
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class BoxCollider2D : Behaviour { }

	public static class Physics {
		/// <summary>
		/// Every enabled box of an active object that the ray passes through, in no set order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray theRay) {
			var xHits = new List<RaycastHit>();
			foreach (var xObject in Engine.SceneObjects()) {
				var xBox = xObject.GetComponent<BoxCollider>();
				if (xBox == null || !xBox.enabled || !xObject.activeInHierarchy) { continue; }
				Vector3 xCenter = xObject.transform.position + xBox.center;
				// Starting near at 0 means a box around the ray's origin is hit at distance 0;
				// Unity's raycasts miss colliders they start inside.
				float xNear = 0f, xFar = float.PositiveInfinity;
				bool xMissed = false;
				void Slab(float theOrigin, float theDirection, float theCenter, float theSize) {
					float xMin = theCenter - theSize / 2, xMax = theCenter + theSize / 2;
					if (theDirection == 0f) {
						xMissed |= theOrigin < xMin || xMax < theOrigin;
						return;
					}
					float xOne = (xMin - theOrigin) / theDirection, xTwo = (xMax - theOrigin) / theDirection;
					xNear = Math.Max(xNear, Math.Min(xOne, xTwo));
					xFar = Math.Min(xFar, Math.Max(xOne, xTwo));
				}
				Slab(theRay.origin.x, theRay.direction.x, xCenter.x, xBox.size.x);
				Slab(theRay.origin.y, theRay.direction.y, xCenter.y, xBox.size.y);
				Slab(theRay.origin.z, theRay.direction.z, xCenter.z, xBox.size.z);
				if (!xMissed && xNear <= xFar) { xHits.Add(new RaycastHit { collider = xBox, distance = xNear }); }
			}
			return xHits.ToArray();
		}
	}

	/// <summary>
	/// The view looks straight down: a screen point is a world point on x and z, at 40 pixels a
	/// unit, with the screen's middle over the world's origin.
	/// </summary>
	public class Camera : Behaviour {
		private const float itsPixelsPerUnit = 40f;
		private const float itsHeight = 100f;

		public Color backgroundColor { get; set; }

		public static Camera main {
			get {
				// Any object with a Camera counts, enabled or not; Unity's main is the first
				// enabled camera tagged MainCamera.
				foreach (var xObject in Engine.SceneObjects()) {
					var xCamera = xObject.GetComponent<Camera>();
					if (xCamera != null) { return xCamera; }
				}
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 thePoint) {
			return new Vector3(thePoint.x / Screen.width, thePoint.y / Screen.height, thePoint.z);
		}

		public Ray ScreenPointToRay(Vector3 thePoint) {
			return new Ray(new Vector3((thePoint.x - Screen.width / 2f) / itsPixelsPerUnit, itsHeight, (thePoint.y - Screen.height / 2f) / itsPixelsPerUnit), new Vector3(0f, -1f, 0f));
		}

		public Vector3 WorldToScreenPoint(Vector3 thePoint) {
			return new Vector3(thePoint.x * itsPixelsPerUnit + Screen.width / 2f, thePoint.z * itsPixelsPerUnit + Screen.height / 2f, itsHeight - thePoint.y);
		}
	}
}
