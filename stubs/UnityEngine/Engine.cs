// Engine stand-in: the player loop that Unity runs (messages, coroutines, frames, scene loads, copies),
// driven by the host one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static string levelToLoad;
		static bool building;
		static int endOfFrameTick;

		/// <summary>Builds the named scene: the host's part.</summary>
		public static Action<string> sceneBuilder;
		/// <summary>Length of one frame in real seconds.</summary>
		public static float frameLength = 1f / 60f;
		/// <summary>The touches of the coming frame, fed by the host.</summary>
		public static List<Touch> touches = new List<Touch>();
		/// <summary>What the stand-ins report to the user, in order.</summary>
		public static List<string> reports = new List<string>();
		public static Action<string> onReport;
		/// <summary>Exceptions thrown by the scripts; the engine logs them and goes on.</summary>
		public static List<Exception> errors = new List<Exception>();
		public static string loadedScene;
		public static bool quit;

		public static void Report (string message) {
			reports.Add(message);
			if (onReport != null) {
				onReport(message);
			}
		}

		/// <summary>
		/// Forgets every object and all engine state, for a new start.
		/// </summary>
		public static void Reset () {
			foreach (GameObject go in objects) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			AnimatorEvents.Clear();
			Physics.colliders.Clear();
			Physics.overlaps.Clear();
			Physics.bodies.Clear();
			touches.Clear();
			reports.Clear();
			errors.Clear();
			levelToLoad = null;
			loadedScene = null;
			quit = false;
			building = false;
			frameLength = 1f / 60f;
			Time.Reset();
			AudioListener.pause = false;
			QualitySettings.SetQualityLevel(5, true);
		}

		public static GameObject CreatePrefab (string name) {
			GameObject go = new GameObject(name);
			go.m_Prefab = true;
			return go;
		}

		/// <summary>
		/// Unloads the scene (all but the objects kept by DontDestroyOnLoad): OnDisable to each of its
		/// scripts while all are still there, then destroys them. Builds the named scene whole
		/// through the host, then runs Awake and OnEnable object by object.
		/// </summary>
		public static void LoadScene (string name) {
			GameObject[] unloaded = objects.Where(go => go.transform.m_Parent == null && !go.m_DontDestroy && !go.m_Destroyed).ToArray();
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && !mb.m_Destroyed && unloaded.Contains(mb.transform.root.gameObject)) {
					mb.m_EnabledState = false;
					Send(mb, "OnDisable", null);
				}
			}
			foreach (GameObject go in unloaded) {
				DestroyNow(go);
			}
			int first = objects.Count;
			loadedScene = name;
			building = true;
			try {
				sceneBuilder(name);
			} finally {
				building = false;
			}
			foreach (GameObject go in objects.Skip(first).ToArray()) {
				foreach (Component c in go.m_Components.ToArray()) {
					Refresh(c);
				}
			}
		}

		/// <summary>
		/// Sends no FixedUpdate or LateUpdate, unlike Unity, which calls both each frame. Here
		/// Physics.Step follows Update and the coroutines, where Unity's physics step comes before
		/// Update.
		/// </summary>
		public static void Frame () {
			Time.Advance(frameLength);
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && !mb.m_Started && !mb.m_Destroyed) {
					mb.m_Started = true;
					Send(mb, "Start", null);
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) {
					Send(mb, "Update", null);
				}
			}
			RunCoroutines(false);
			Physics.Step();
			AnimatorEvents.Step();
			endOfFrameTick++;
			RunCoroutines(true);
			foreach (Object o in toDestroy.ToArray()) {
				DestroyNow(o);
			}
			toDestroy.Clear();
			behaviours.RemoveAll(b => b.m_Destroyed);
			coroutines.RemoveAll(c => c.m_Done);
			if (levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				LoadScene(level);
			}
		}

		/// <summary>The active objects of the scene, each root followed by its children in order.</summary>
		public static IEnumerable<GameObject> ActiveObjects () {
			return objects.Where(go => go.transform.m_Parent == null).ToArray().SelectMany(Walk);
		}

		static IEnumerable<GameObject> Walk (GameObject go) {
			if (!go.activeInHierarchy) {
				return new GameObject[0];
			}
			return new[] { go }.Concat(go.transform.m_Children.ToArray().SelectMany(c => Walk(c.m_GameObject)));
		}

		/// <summary>Runs frames until the given real seconds have passed.</summary>
		public static void Run (float seconds) {
			for (float t = 0; t < seconds - frameLength * 0.5f && !quit; t += frameLength) {
				Frame();
			}
		}

		// Messages

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo FindMethod (Type type, string name) {
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>
		/// Calls the method of that name whatever its access, with the value when it takes one;
		/// an exception is logged as the engine logs it, and the frame goes on.
		/// </summary>
		internal static object Send (object target, string name, object value) {
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) {
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[0];
			if (ps.Length == 1) {
				Type p = ps[0].ParameterType;
				if (value != null && p.IsEnum) {
					value = Enum.ToObject(p, value);
				} else if (value != null && !p.IsInstanceOfType(value)) {
					value = Convert.ChangeType(value, p);
				}
				args = new object[] { value };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException (Exception e) {
			errors.Add(e);
			Console.Error.WriteLine(e);
		}

		/// <summary>Sends a message to every enabled script, as the player does for focus and pause.</summary>
		public static void SendToAll (string name, object value) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && !mb.m_Destroyed) {
					Send(mb, name, value);
				}
			}
		}

		internal static void RefreshTree (GameObject go) {
			foreach (Component c in go.m_Components.ToArray()) {
				Refresh(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				RefreshTree(child.m_GameObject);
			}
		}

		/// <summary>
		/// Brings a script's messages up to date with its object's state: Awake once when first
		/// active, OnEnable and OnDisable on every change; deactivation stops its coroutines.
		/// </summary>
		internal static void Refresh (Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || building || mb.m_Destroyed) {
				return;
			}
			if (mb.gameObject.activeInHierarchy && !mb.m_Awoken) {
				mb.m_Awoken = true;
				Send(mb, "Awake", null);
			}
			bool active = mb.gameObject.activeInHierarchy;
			bool shouldEnable = active && mb.enabled && mb.m_Awoken;
			if (shouldEnable && !mb.m_EnabledState) {
				mb.m_EnabledState = true;
				Send(mb, "OnEnable", null);
			} else if (!shouldEnable && mb.m_EnabledState) {
				mb.m_EnabledState = false;
				Send(mb, "OnDisable", null);
			}
			if (!active) {
				mb.StopAllCoroutines();
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) {
				return null;
			}
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step (Coroutine c) {
			bool more;
			try {
				more = c.m_Routine.MoveNext();
			} catch (Exception e) {
				LogException(e);
				more = false;
			}
			if (!more) {
				c.m_Done = true;
				return;
			}
			c.m_Wait = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			c.m_Tick = endOfFrameTick;
			WaitForSeconds w = c.m_Wait as WaitForSeconds;
			if (w != null) {
				c.m_ResumeTime = Time.time + w.m_Seconds;
			}
		}

		static void RunCoroutines (bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.m_Done) {
					continue;
				}
				if (c.m_Owner.m_Destroyed) {
					c.m_Done = true;
					continue;
				}
				object w = c.m_Wait;
				bool ready;
				if (w is WaitForEndOfFrame) {
					ready = endOfFrame && c.m_Tick < endOfFrameTick;
				} else if (endOfFrame) {
					ready = false;
				} else if (w is WaitForSeconds) {
					ready = c.m_Frame < Time.frameCount && Time.time >= c.m_ResumeTime;
				} else if (w is Coroutine) {
					ready = ((Coroutine)w).m_Done;
				} else {
					// Anything else, an AsyncOperation included, resumes on the next frame; Unity
					// resumes after an AsyncOperation only once it is done.
					ready = c.m_Frame < Time.frameCount;
				}
				if (ready) {
					Step(c);
				}
			}
		}

		// Copies

		static bool IsSerialized (FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) {
				return false;
			}
			return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
		}

		static bool IsSerializable (Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				return IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || (t.Namespace ?? "").StartsWith("System")) {
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static IEnumerable<FieldInfo> SerializedFields (Type type) {
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (IsSerialized(f)) {
						yield return f;
					}
				}
			}
		}

		/// <summary>
		/// As the serializer leaves a new component: serialized arrays, lists, strings and
		/// serializable classes are never null.
		/// </summary>
		internal static void InitSerializedDefaults (object target, int depth) {
			if (depth > 6) {
				return;
			}
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				if (f.GetValue(target) != null) {
					continue;
				}
				Type t = f.FieldType;
				object value = null;
				if (t.IsArray) {
					value = Array.CreateInstance(t.GetElementType(), 0);
				} else if (t == typeof(string)) {
					value = "";
				} else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass) {
					value = Activator.CreateInstance(t, true);
					InitSerializedDefaults(value, depth + 1);
				}
				if (value != null) {
					f.SetValue(target, value);
				}
			}
		}

		/// <summary>
		/// New instances of every component, the serialized fields copied, references into the
		/// copied hierarchy pointed at the copies; an active copy gets Awake and OnEnable at once.
		/// </summary>
		internal static Object Clone (Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneTree(source, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.m_LocalPosition = source.transform.position;
			copy.transform.m_LocalRotation = source.transform.rotation;
			foreach (var pair in pairs) {
				foreach (FieldInfo f in SerializedFields(pair.Key.GetType())) {
					f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
				}
			}
			RefreshTree(copy);
			return map[original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject copy = new GameObject(source.name, source.transform.GetType());
			copy.m_Active = source.m_Active;
			copy.layer = source.layer;
			copy.tag = source.tag;
			Transform st = source.transform, ct = copy.transform;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			map[source] = copy;
			foreach (Component c in source.m_Components) {
				Component cc = c is Transform ? ct : copy.AddSilently(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.m_Children) {
				GameObject childCopy = CloneTree(child.gameObject, map, pairs);
				childCopy.transform.m_Parent = ct;
				ct.m_Children.Add(childCopy.transform);
			}
			return copy;
		}

		static object CloneValue (object value, Dictionary<Object, Object> map) {
			if (value == null) {
				return null;
			}
			Type t = value.GetType();
			if (value is Object) {
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || value is string) {
				return value;
			}
			if (t.IsArray) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) {
					copy.SetValue(CloneValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) {
					copy.Add(CloneValue(item, map));
				}
				return copy;
			}
			object result = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in SerializedFields(t)) {
				f.SetValue(result, CloneValue(f.GetValue(value), map));
			}
			return result;
		}

		// Destruction

		internal static void Destroy (Object obj) {
			if (obj != null && !toDestroy.Contains(obj)) {
				toDestroy.Add(obj);
			}
		}

		static void DestroyNow (Object obj) {
			if (obj == null) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.m_Components.ToArray()) {
				DestroyComponent(c);
			}
			if (go.transform.m_Parent != null) {
				go.transform.m_Parent.m_Children.Remove(go.transform);
			}
			go.m_Destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent (Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_Destroyed) {
				if (mb.m_EnabledState) {
					mb.m_EnabledState = false;
					Send(mb, "OnDisable", null);
				}
				mb.StopAllCoroutines();
				if (mb.m_Awoken) {
					Send(mb, "OnDestroy", null);
				}
			}
			c.m_Destroyed = true;
		}

		// Input from the host

		/// <summary>
		/// A tap on an object as the player gives it: pointer down and up on its event trigger,
		/// then the button, toggle, or for an object that is not UI, OnMouseUpAsButton.
		/// </summary>
		public static void Click (GameObject go) {
			bool isUI = go.transform is RectTransform;
			UnityEngine.EventSystems.EventSystem.pointerOverUI = isUI;
			try {
				UnityEngine.EventSystems.EventTrigger trigger = go.GetComponent<UnityEngine.EventSystems.EventTrigger>();
				if (trigger != null && trigger.isActiveAndEnabled) {
					trigger.Raise(UnityEngine.EventSystems.EventTriggerType.PointerDown);
					trigger.Raise(UnityEngine.EventSystems.EventTriggerType.PointerUp);
					trigger.Raise(UnityEngine.EventSystems.EventTriggerType.PointerClick);
				}
				UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
				if (button != null && button.isActiveAndEnabled && button.interactable) {
					button.onClick.Invoke();
				}
				UnityEngine.UI.Toggle toggle = go.GetComponent<UnityEngine.UI.Toggle>();
				if (toggle != null && toggle.isActiveAndEnabled && toggle.interactable) {
					toggle.isOn = !toggle.isOn;
				}
				if (!isUI && go.activeInHierarchy) {
					go.SendMessage("OnMouseUpAsButton");
				}
			} finally {
				UnityEngine.EventSystems.EventSystem.pointerOverUI = false;
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal int m_Frame, m_Tick;
		internal float m_ResumeTime;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds (float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction { }

	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance (float frameLength) {
			frameCount++;
			// Real time is simulated here, growing by frameLength each frame rather than by the
			// wall clock as in Unity, so audio play lengths follow the frames.
			realtimeSinceStartup += frameLength;
			// No maximumDeltaTime cap applies, unlike Unity, so a long frameLength gives an
			// equally long deltaTime.
			deltaTime = frameLength * timeScale;
			time += deltaTime;
		}

		internal static void Reset () {
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
