// The host's scene-building shorthand: objects, UI elements, wiring and blank placeholder art.
using System;
using Object = UnityEngine.Object;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Make {

	public static GameObject Obj (string name, Transform parent = null, Vector3 localPosition = default(Vector3)) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Obj<T> (string name, Transform parent = null, Vector3 localPosition = default(Vector3)) where T : Component {
		return Obj(name, parent, localPosition).AddComponent<T>();
	}

	public static GameObject Prefab (string name) {
		return Engine.CreatePrefab(name);
	}

	/// <summary>A UI element: an object whose transform is a RectTransform.</summary>
	public static GameObject UI (string name, Transform parent, bool active = true) {
		GameObject go = Obj(name, parent);
		go.AddComponent<RectTransform>();
		go.SetActive(active);
		return go;
	}

	public static T UI<T> (string name, Transform parent, bool active = true) where T : Component {
		return UI(name, parent, active).AddComponent<T>();
	}

	public static Text Label (string name, Transform parent, string text = "") {
		Text t = UI<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>A button whose click calls the method of the target, as a scene's wiring does.</summary>
	public static Button Button (string name, Transform parent, Object target, string method, bool active = true) {
		Button b = UI<Button>(name, parent, active);
		if (target != null) {
			b.onClick.AddPersistentListener(target, method);
		}
		return b;
	}

	public static Toggle Toggle (string name, Transform parent, Object target, string method) {
		Toggle t = UI<Toggle>(name, parent);
		t.onValueChanged.AddPersistentListener(target, method);
		return t;
	}

	/// <summary>Calls the method of the target on a pointer event of the object.</summary>
	public static void OnPointer (GameObject go, EventTriggerType type, Object target, string method) {
		EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
		entry.callback.AddPersistentListener(target, method);
		trigger.triggers.Add(entry);
	}

	public static BoxCollider Box (GameObject go, Vector3 center, Vector3 size, bool trigger = false, int layer = -1) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		if (layer >= 0) {
			go.layer = layer;
		}
		return box;
	}

	/// <summary>An animator whose triggers send the given events: (trigger, method, delay) each.</summary>
	public static Animator Anim (GameObject go, params (string trigger, string method, float delay)[] events) {
		Animator anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		foreach (var e in events) {
			anim.AddEvent(e.trigger, e.method, e.delay);
		}
		return anim;
	}

	public static AudioSource Audio (GameObject go, string clip, float length) {
		AudioSource src = go.AddComponent<AudioSource>();
		src.clip = new AudioClip(clip, length);
		return src;
	}

	/// <summary>Blank placeholder clips, half a second long, named after each empty clip field.</summary>
	public static void Clips (Component c) {
		foreach (FieldInfo f in c.GetType().GetFields()) {
			if (f.FieldType == typeof(AudioClip) && f.GetValue(c) == null) {
				f.SetValue(c, new AudioClip(f.Name, 0.5f));
			}
		}
	}
}
