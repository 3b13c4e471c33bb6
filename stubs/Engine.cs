// Stands in for Unity's player loop. Not part of Unity's API: this is how a host (the start in
// example/, the tests) loads a scene, steps frames on simulated time, gives a frame its input and
// unloads the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float itsSeconds;

		public WaitForSeconds(float theSeconds) {
			itsSeconds = theSeconds;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour itsOwner;
		internal IEnumerator itsRoutine;
		internal double itsWakeTime;
		internal int itsFrame;
		internal bool itsDone;

		internal void Step() {
			itsFrame = Time.itsFrameCount;
			if (itsRoutine.MoveNext()) {
				itsWakeTime = itsRoutine.Current is WaitForSeconds xWait ? Time.itsTime + xWait.itsSeconds : 0;
			} else {
				itsDone = true;
			}
		}
	}

	public static class Time {
		internal static double itsTime;
		internal static int itsFrameCount;

		public static float time => (float)itsTime;

		public static float deltaTime => Engine.frameTime;
	}

	public static class Engine {
		/// <summary>
		/// The simulated length of one frame, in seconds.
		/// </summary>
		public const float frameTime = 0.02f;

		private static readonly List<GameObject> itsRoots = new List<GameObject>();
		private static readonly List<MonoBehaviour> itsBehaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> itsCoroutines = new List<Coroutine>();
		private static readonly List<string> itsPlayed = new List<string>();

		public static bool quitRequested { get; internal set; }

		/// <summary>
		/// Puts the roots in the scene and wakes them in order, as Unity loads a scene.
		/// </summary>
		public static void Load(params GameObject[] theRoots) {
			itsRoots.AddRange(theRoots);
			foreach (var xRoot in theRoots) { Wake(xRoot); }
		}

		/// <summary>
		/// One frame: time moves on, Start where it is due, Update, then the coroutines.
		/// </summary>
		public static void Step() {
			Time.itsTime += frameTime;
			Time.itsFrameCount++;
			foreach (var xBehaviour in itsBehaviours.ToArray()) {
				if (xBehaviour.isActiveAndEnabled && !xBehaviour.itsStarted) {
					xBehaviour.itsStarted = true;
					Call(xBehaviour, "Start");
				}
			}
			foreach (var xBehaviour in itsBehaviours.ToArray()) {
				if (xBehaviour.isActiveAndEnabled && xBehaviour.itsStarted) { Call(xBehaviour, "Update"); }
			}
			foreach (var xCoroutine in itsCoroutines.ToArray()) {
				if (!xCoroutine.itsDone && xCoroutine.itsOwner && xCoroutine.itsFrame != Time.itsFrameCount
						&& xCoroutine.itsWakeTime <= Time.itsTime + 1e-6) {
					xCoroutine.Step();
				}
			}
			itsCoroutines.RemoveAll(theCoroutine => theCoroutine.itsDone || !theCoroutine.itsOwner);
			Input.EndFrame();
		}

		public static void Run(float theSeconds) {
			for (int xFrame = 0; xFrame < Mathf.RoundToInt(theSeconds / frameTime); xFrame++) { Step(); }
		}

		/// <summary>
		/// OnDestroy for every live component, PlayerPrefs written, and the engine's state cleared, the
		/// window's size too.
		/// </summary>
		public static void Unload() {
			foreach (var xBehaviour in itsBehaviours) {
				if (xBehaviour) {
					xBehaviour.itsDestroyed = true;
					Call(xBehaviour, "OnDestroy");
				}
			}
			itsRoots.Clear();
			itsBehaviours.Clear();
			itsCoroutines.Clear();
			itsPlayed.Clear();
			PlayerPrefs.Save();
			Input.Reset();
			Screen.Reset();
			Time.itsTime = 0;
			Time.itsFrameCount = 0;
			quitRequested = false;
		}

		public static void SetPointer(Vector3 thePosition) {
			Input.mousePosition = thePosition;
		}

		public static void PressMouseButton(int theButton) {
			Input.itsMouseDown[theButton] = true;
			Input.itsMouseHeld[theButton] = true;
		}

		public static void ReleaseMouseButton(int theButton) {
			Input.itsMouseHeld[theButton] = false;
		}

		/// <summary>
		/// The next frame sees the wheel moved by theDelta.
		/// </summary>
		public static void Scroll(float theDelta) {
			Input.mouseScrollDelta = new Vector2(0, theDelta);
		}

		/// <summary>
		/// The input button is pressed for the next frame, then let go.
		/// </summary>
		public static void PressButton(string theName) {
			Input.itsButtonsDown.Add(theName);
		}

		/// <summary>
		/// The names of the clips played since the last call, in order.
		/// </summary>
		public static List<string> TakePlayed() {
			var xPlayed = new List<string>(itsPlayed);
			itsPlayed.Clear();
			return xPlayed;
		}

		internal static void NotePlayed(AudioClip theClip) {
			itsPlayed.Add(theClip ? theClip.name : "(none)");
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			var xStack = new Stack<Transform>();
			for (int xIndex = itsRoots.Count - 1; 0 <= xIndex; xIndex--) { xStack.Push(itsRoots[xIndex].transform); }
			while (xStack.Count > 0) {
				Transform xTransform = xStack.Pop();
				yield return xTransform.gameObject;
				for (int xIndex = xTransform.childCount - 1; 0 <= xIndex; xIndex--) { xStack.Push(xTransform.GetChild(xIndex)); }
			}
		}

		private static bool InScene(GameObject theObject) {
			Transform xRoot = theObject.transform;
			while (xRoot.parent != null) { xRoot = xRoot.parent; }
			return itsRoots.Contains(xRoot.gameObject);
		}

		/// <summary>
		/// Awake for each component of an object that is active in the scene for the first time, then
		/// for its children.
		/// </summary>
		internal static void Wake(GameObject theObject) {
			if (!theObject.activeInHierarchy || !InScene(theObject)) { return; }
			if (!theObject.itsAwoken) {
				theObject.itsAwoken = true;
				foreach (var xComponent in theObject.itsComponents.ToArray()) {
					if (xComponent is MonoBehaviour xBehaviour && !xBehaviour.itsAwoken && !xBehaviour.itsDestroyed) {
						xBehaviour.itsAwoken = true;
						itsBehaviours.Add(xBehaviour);
						Call(xBehaviour, "Awake");
					}
				}
			}
			foreach (var xChild in theObject.transform.itsChildren.ToArray()) { Wake(xChild.gameObject); }
		}

		internal static GameObject Copy(GameObject theOriginal, Transform theParent) {
			GameObject xCopy = CopyTree(theOriginal, theParent);
			Wake(xCopy);
			return xCopy;
		}

		private static GameObject CopyTree(GameObject theOriginal, Transform theParent) {
			var xCopy = new GameObject(theOriginal.name, theOriginal.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			xCopy.itsActiveSelf = theOriginal.itsActiveSelf;
			xCopy.transform.SetParent(theParent);
			xCopy.transform.localPosition = theOriginal.transform.localPosition;
			xCopy.transform.localEulerAngles = theOriginal.transform.localEulerAngles;
			foreach (var xComponent in theOriginal.itsComponents) {
				if (!(xComponent is Transform)) { xComponent.CopyTo(xCopy); }
			}
			foreach (var xChild in theOriginal.transform.itsChildren) { CopyTree(xChild.gameObject, xCopy.transform); }
			return xCopy;
		}

		internal static void Destroy(Object theObject) {
			if (!theObject) { return; }
			theObject.itsDestroyed = true;
			if (theObject is Component xComponent) {
				xComponent.gameObject.itsComponents.Remove(xComponent);
				if (xComponent is MonoBehaviour xBehaviour && xBehaviour.itsAwoken) { Call(xBehaviour, "OnDestroy"); }
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour theOwner, IEnumerator theRoutine) {
			var xCoroutine = new Coroutine { itsOwner = theOwner, itsRoutine = theRoutine };
			itsCoroutines.Add(xCoroutine);
			xCoroutine.Step();
			return xCoroutine;
		}

		internal static void StopCoroutines(MonoBehaviour theOwner) {
			foreach (var xCoroutine in itsCoroutines) {
				if (xCoroutine.itsOwner == theOwner) { xCoroutine.itsDone = true; }
			}
		}

		internal static MethodInfo FindMethod(Type theType, string theName) {
			for (Type xType = theType; xType != null; xType = xType.BaseType) {
				MethodInfo xMethod = xType.GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (xMethod != null) { return xMethod; }
			}
			return null;
		}

		private static void Call(MonoBehaviour theBehaviour, string theMessage) {
			MethodInfo xMethod = FindMethod(theBehaviour.GetType(), theMessage);
			if (xMethod == null) { return; }
			try {
				xMethod.Invoke(theBehaviour, null);
			} catch (TargetInvocationException xException) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(xException.InnerException).Throw();
			}
		}
	}
}
