// Engine stand-in: camera, rendering, animation, audio, input and application state. Rendering,
// sound output and animation playback are inert: a field set is a field read back.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		/// <summary>The enabled camera of an active object tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					if (go.tag == "MainCamera" && !go.m_Destroyed && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) {
							return c;
						}
					}
				}
				return null;
			}
		}

		float halfHeight { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint (Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(0.5f + 0.5f * local.x / (local.z * halfHeight * aspect), 0.5f + 0.5f * local.y / (local.z * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay (Vector3 position) {
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfHeight * aspect, (position.y / Screen.height * 2f - 1f) * halfHeight, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>
		/// Draws nothing in this stub; Unity renders the camera's view, into targetTexture when one
		/// is set.
		/// </summary>
		public void Render () {
		}
	}

	public static class Screen {
		/// <summary>
		/// These are settable fields here; in Unity, Screen.width and height are read-only.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public class Texture : Object {
		public int width, height;
	}

	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture2D : Texture {
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
		public Texture2D (int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Leaves the texture unchanged here; Unity copies pixels from the active render target.
		/// </summary>
		public void ReadPixels (Rect source, int destX, int destY) { }
		public void Apply () { }
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		public RenderTexture (int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }

	public class Mesh : Object { }

	public class TextAsset : Object {
		public string text { get; private set; }

		public TextAsset (string text) { this.text = text; }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material () { }

		public Material (Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetColor (string propertyName, Color value) {
			// Only _Color is stored; Unity sets any colour property of the shader.
			if (propertyName == "_Color") {
				color = value;
			}
		}

		public void SetFloat (string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat (string propertyName) {
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		Material m_Material;

		/// <summary>The renderer's own copy of its material, made on first use.</summary>
		public Material material {
			get {
				if (m_Material == null) {
					m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour {
		public LightShadows shadows;
	}

	public class Projector : Behaviour { }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		/// <summary>
		/// With no Stop, isPlaying stays true once played; in Unity it turns false when the system
		/// stops.
		/// </summary>
		public void Play () { isPlaying = true; }
	}

	public static class QualitySettings {
		static int level = 5;

		public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }

		public static int GetQualityLevel () { return level; }
	}

	/// <summary>
	/// Parameters of the state machine, and the animation events of its clips: setting a trigger
	/// sends each event given for it to this object after its delay (scaled time).
	/// </summary>
	public class Animator : Behaviour {
		[Serializable]
		public class Event {
			public string trigger;
			public string functionName;
			public float delay;
			public int intParameter;
		}

		public List<Event> events = new List<Event>();
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public void AddEvent (string trigger, string functionName, float delay, int intParameter = 0) {
			events.Add(new Event { trigger = trigger, functionName = functionName, delay = delay, intParameter = intParameter });
		}

		public void SetTrigger (string name) {
			// The trigger stays set here; Unity resets a trigger when a transition consumes it.
			parameters[name] = true;
			AnimatorEvents.Schedule(this, name);
		}

		public void SetBool (string name, bool value) { parameters[name] = value; }

		public bool GetBool (string name) {
			bool v;
			return parameters.TryGetValue(name, out v) && v;
		}
	}

	internal static class AnimatorEvents {
		class Pending {
			public Animator animator;
			public Animator.Event e;
			public float time;
		}

		static List<Pending> pending = new List<Pending>();

		internal static void Clear () { pending.Clear(); }

		/// <summary>
		/// A trigger set again while its clip still has events to send does not restart it; set
		/// again after, it plays the clip again (so a trigger set every frame loops its clip).
		/// </summary>
		internal static void Schedule (Animator animator, string trigger) {
			if (pending.Exists(p => p.animator == animator && p.e.trigger == trigger)) {
				return;
			}
			foreach (Animator.Event e in animator.events) {
				if (e.trigger == trigger) {
					pending.Add(new Pending { animator = animator, e = e, time = Time.time + e.delay });
				}
			}
		}

		internal static void Step () {
			foreach (Pending p in pending.ToArray()) {
				if (Time.time < p.time) {
					continue;
				}
				pending.Remove(p);
				if (p.animator != null && p.animator.isActiveAndEnabled) {
					p.animator.gameObject.SendMessage(p.e.functionName, p.e.intParameter);
				}
			}
		}
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public AudioClip (string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	/// <summary>A clip plays until its length has passed in real time, or Stop.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		public bool mute;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode;
		public float spatialBlend;
		float playEnd = -1f;

		public bool isPlaying { get { return clip != null && Time.realtimeSinceStartup < playEnd; } }

		public void Play () {
			if (clip != null) {
				// Pitch is ignored for the end time; in Unity, pitch changes the playback speed
				// and so the play length.
				playEnd = Time.realtimeSinceStartup + clip.length;
			}
		}

		public void Stop () { playEnd = -1f; }
	}

	public static class AudioListener {
		public static bool pause;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;

		public Touch (TouchPhase phase, Vector2 position) { this.phase = phase; this.position = position; }
	}

	public static class Input {
		public static int touchCount { get { return Engine.touches.Count; } }

		public static Touch GetTouch (int index) { return Engine.touches[index]; }
	}

	public static class Application {
		static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

		public static string persistentDataPath {
			get { return dataPath; }
			set {
				dataPath = value;
				Directory.CreateDirectory(value);
			}
		}

		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadLevel (string name) {
			Engine.levelToLoad = name;
		}

		public static AsyncOperation LoadLevelAsync (string name) {
			LoadLevel(name);
			return new AsyncOperation();
		}

		public static void OpenURL (string url) {
			// Only reported here; Unity opens the URL through the system.
			Engine.Report("URL opened: " + url);
		}

		public static void Quit () {
			Engine.quit = true;
			Engine.Report("Application quit");
		}
	}

	public static class Resources {
		/// <summary>Resources/path.* beside the program, as a text asset.</summary>
		public static Object Load (string path) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string name = Path.GetFileName(path);
			string folder = Path.GetDirectoryName(Path.Combine(dir, path));
			if (!Directory.Exists(folder)) {
				return null;
			}
			foreach (string file in Directory.GetFiles(folder)) {
				if (Path.GetFileNameWithoutExtension(file) == name || Path.GetFileName(file) == name) {
					// Always returns a TextAsset here; Unity returns the asset as whatever type it
					// was imported as.
					return new TextAsset(File.ReadAllText(file)) { name = name };
				}
			}
			return null;
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine(message); }

		public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }

		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}
}
