// Stands in for Unity's UnityEngine.UI, UnityEngine.Events and TextMeshPro: the controls keep their
// state and call their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {

	public class UnityEvent {
		private readonly List<Action> itsListeners = new List<Action>();

		public void AddListener(Action theListener) {
			itsListeners.Add(theListener);
		}

		public void Invoke() {
			foreach (var xListener in itsListeners.ToArray()) { xListener(); }
		}
	}

	public class UnityEvent<T> {
		private readonly List<Action<T>> itsListeners = new List<Action<T>>();

		public void AddListener(Action<T> theListener) {
			itsListeners.Add(theListener);
		}

		public void Invoke(T theValue) {
			foreach (var xListener in itsListeners.ToArray()) { xListener(theValue); }
		}
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public struct SpriteState {
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : Behaviour {
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
	}

	public class Button : Selectable {
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	public class Toggle : Selectable {
		private bool itsOn;

		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		public bool isOn {
			get => itsOn;
			set {
				if (value != itsOn) {
					itsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public void SetIsOnWithoutNotify(bool theValue) {
			itsOn = theValue;
		}
	}

	public class Slider : Selectable {
		private float itsValue;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }

		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		public float value {
			get => itsValue;
			set {
				float xValue = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) { xValue = Mathf.Round(xValue); }
				if (xValue != itsValue) {
					itsValue = xValue;
					onValueChanged.Invoke(xValue);
				}
			}
		}

		public void SetValueWithoutNotify(float theValue) {
			// Unlike the value setter, this skips the wholeNumbers rounding, which Unity's
			// SetValueWithoutNotify also applies.
			itsValue = Mathf.Clamp(theValue, minValue, maxValue);
		}
	}
}

namespace TMPro {

	public class TextMeshProUGUI : UnityEngine.Behaviour {
		public string text { get; set; } = "";
		public UnityEngine.Color color { get; set; } = UnityEngine.Color.white;
	}
}
