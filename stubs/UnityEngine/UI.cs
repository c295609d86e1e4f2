// Engine stand-in: UI, events, the event system and the audio mixer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {

	/// <summary>
	/// Imitates Unity's UI, event and audio-mixer classes just far enough for the game's scripts to
	/// run: events call the scene-held listeners before the added ones, and fades, snapshot changes
	/// and pointer checks set plain fields that tests read back.
	/// </summary>
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}

	public static class RectTransformUtility {
		public static Vector2 WorldToScreenPoint (Camera cam, Vector3 worldPoint) {
			return cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
		}
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	/// <summary>A call kept with the scene: a method of an object by its name.</summary>
	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
	}

	[Serializable]
	public abstract class UnityEventBase {
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Adds a call as the scene would hold it; copies of the scene call their own targets.</summary>
		public void AddPersistentListener (Object target, string methodName) {
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		protected void InvokePersistent (object arg) {
			foreach (PersistentCall call in m_PersistentCalls.ToArray()) {
				if (call.target != null) {
					Engine.Send(call.target, call.methodName, arg);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		Action calls;

		public void AddListener (UnityAction call) { calls += new Action(call); }

		public void Invoke () {
			InvokePersistent(null);
			if (calls != null) {
				calls();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		Action<T0> calls;

		public void AddListener (UnityAction<T0> call) { calls += new Action<T0>(call); }

		public void Invoke (T0 arg0) {
			InvokePersistent(arg0);
			if (calls != null) {
				calls(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems {

	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData {
		public BaseEventData (EventSystem eventSystem) { }
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current;
		internal static bool pointerOverUI;

		void OnEnable () { current = this; }

		/// <summary>Whether the tap being handled is on a UI element.</summary>
		public bool IsPointerOverGameObject () { return pointerOverUI; }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour {
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public void Raise (EventTriggerType type) {
			foreach (Entry e in triggers.ToArray()) {
				if (e.eventID == type) {
					e.callback.Invoke(new BaseEventData(EventSystem.current));
				}
			}
		}
	}
}

namespace UnityEngine.UI {

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		/// <summary>The alpha the last cross-fade heads to.</summary>
		public float crossFadeAlpha = 1f;

		/// <summary>
		/// Unity fades the alpha over the given duration; this stub only records the target at once
		/// and ignores the other two arguments.
		/// </summary>
		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
	}

	public class Text : Graphic {
		public string text;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		/// <summary>onValueChanged runs when the value changes.</summary>
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn != value) {
					m_IsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}

namespace UnityEngine.Audio {

	public class AudioMixer : Object {
		/// <summary>The snapshot last transitioned to.</summary>
		public AudioMixerSnapshot currentSnapshot;
	}

	public class AudioMixerSnapshot : Object {
		public AudioMixer audioMixer;

		public AudioMixerSnapshot (AudioMixer mixer, string name) {
			audioMixer = mixer;
			this.name = name;
		}

		public void TransitionTo (float timeToReach) {
			// Unity blends to the snapshot over timeToReach; this stub switches at once and
			// ignores the time.
			audioMixer.currentSnapshot = this;
		}
	}
}
