// Stands in for Unity's UnityEngine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeFieldAttribute : Attribute { }

	public class Object {
		internal bool itsDestroyed;

		public string name { get; set; } = "";

		public static T Instantiate<T>(T theOriginal, Transform theParent) where T : Object {
			// Only a GameObject can be copied here: a component fails the cast, where Unity copies
			// the component's object and returns the new component.
			return (T)(Object)Engine.Copy((GameObject)(Object)theOriginal, theParent);
		}

		public static void Destroy(Object theObject) {
			Engine.Destroy(theObject);
		}

		// As in Unity, a destroyed object equals null and tests false.
		public static implicit operator bool(Object theObject) {
			return !ReferenceEquals(theObject, null) && !theObject.itsDestroyed;
		}

		public static bool operator ==(Object theOne, Object theTwo) {
			bool xOne = theOne, xTwo = theTwo;
			if (!xOne || !xTwo) { return xOne == xTwo; }
			return ReferenceEquals(theOne, theTwo);
		}

		public static bool operator !=(Object theOne, Object theTwo) {
			return !(theOne == theTwo);
		}

		public override bool Equals(object theOther) {
			return ReferenceEquals(this, theOther);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			// Unity adds the type in brackets after the name; this stub gives the name alone.
			return name;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> itsComponents = new List<Component>();
		internal bool itsActiveSelf = true;
		internal bool itsAwoken;

		public Transform transform { get; }

		/// <summary>
		/// As in Unity, naming RectTransform among the components makes the transform a RectTransform.
		/// </summary>
		public GameObject(string theName, params Type[] theComponents) {
			name = theName;
			transform = Array.IndexOf(theComponents, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform();
			Attach(transform);
			foreach (var xType in theComponents) {
				if (xType != typeof(RectTransform)) { AddComponent(xType); }
			}
		}

		public bool activeSelf => itsActiveSelf;

		public bool activeInHierarchy => itsActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool theValue) {
			itsActiveSelf = theValue;
			// Only activation reaches the engine; deactivating calls nothing, where Unity runs
			// OnDisable.
			if (theValue) { Engine.Wake(this); }
		}

		public T GetComponent<T>() where T : class {
			foreach (var xComponent in itsComponents) {
				if (xComponent is T xFound && !xComponent.itsDestroyed) { return xFound; }
			}
			return null;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type theType) {
			return Attach((Component)Activator.CreateInstance(theType));
		}

		internal Component Attach(Component theComponent) {
			theComponent.itsGameObject = this;
			itsComponents.Add(theComponent);
			return theComponent;
		}
	}

	public class Component : Object {
		internal GameObject itsGameObject;

		public GameObject gameObject => itsGameObject;

		public Transform transform => itsGameObject.transform;

		public T GetComponent<T>() where T : class {
			return itsGameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool theIncludeInactive) where T : class {
			var xList = new List<T>();
			void Collect(Transform theTransform) {
				if (!theIncludeInactive && !theTransform.gameObject.activeInHierarchy) { return; }
				foreach (var xComponent in theTransform.gameObject.itsComponents) {
					if (xComponent is T xFound && !xComponent.itsDestroyed) { xList.Add(xFound); }
				}
				foreach (var xChild in theTransform.itsChildren) { Collect(xChild); }
			}
			Collect(transform);
			return xList.ToArray();
		}

		/// <summary>
		/// Instantiate's copy: every field as it is, on the new object, with none of the engine's state.
		/// </summary>
		internal virtual Component CopyTo(GameObject theObject) {
			// Reference fields keep pointing at what the original pointed to, even objects inside
			// the copied hierarchy, which Unity's Instantiate points at their copies.
			var xCopy = (Component)MemberwiseClone();
			return theObject.Attach(xCopy);
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;

		public bool isActiveAndEnabled => enabled && !itsDestroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal bool itsAwoken, itsStarted;

		internal override Component CopyTo(GameObject theObject) {
			var xCopy = (MonoBehaviour)base.CopyTo(theObject);
			xCopy.itsAwoken = false;
			xCopy.itsStarted = false;
			return xCopy;
		}

		public Coroutine StartCoroutine(IEnumerator theRoutine) {
			return Engine.StartCoroutine(this, theRoutine);
		}

		public Coroutine StartCoroutine(string theMethodName) {
			MethodInfo xMethod = Engine.FindMethod(GetType(), theMethodName);
			return StartCoroutine((IEnumerator)xMethod.Invoke(this, null));
		}

		public void StopAllCoroutines() {
			Engine.StopCoroutines(this);
		}

		/// <summary>
		/// Unity writes this to its log, not to the screen; the stand-in writes it to standard error.
		/// </summary>
		public static void print(object theMessage) {
			Console.Error.WriteLine(theMessage);
		}
	}

	/// <summary>
	/// The hierarchy only translates: a parent's rotation does not turn its children.
	/// </summary>
	public class Transform : Component {
		internal readonly List<Transform> itsChildren = new List<Transform>();
		private Transform itsParent;

		public Vector3 localPosition { get; set; }

		public Vector3 localEulerAngles { get; set; }

		public Transform parent => itsParent;

		public void SetParent(Transform theParent) {
			itsParent?.itsChildren.Remove(this);
			// localPosition stays as it was, so the world position moves with the new parent;
			// Unity's SetParent keeps the world position.
			itsParent = theParent;
			itsParent?.itsChildren.Add(this);
		}

		public int childCount => itsChildren.Count;

		public Transform GetChild(int theIndex) {
			return itsChildren[theIndex];
		}

		public Vector3 position {
			get => itsParent == null ? localPosition : itsParent.position + localPosition;
			set => localPosition = itsParent == null ? value : value - itsParent.position;
		}

		/// <summary>
		/// Finds a child by name, or a descendant by a path of names joined with '/'; null when none.
		/// </summary>
		public Transform Find(string thePath) {
			Transform xCurrent = this;
			foreach (var xName in thePath.Split('/')) {
				xCurrent = xCurrent.itsChildren.Find(theChild => theChild.gameObject.name == xName);
				if (xCurrent == null) { return null; }
			}
			return xCurrent;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get; set; }

		public Vector2 sizeDelta { get; set; }
	}
}
