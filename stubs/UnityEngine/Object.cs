// Engine stand-in: the object model (objects that read as null once destroyed, game objects, components, transforms).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object {
		static int nextInstanceID;

		int m_InstanceID = ++nextInstanceID;
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID () { return m_InstanceID; }

		public static bool operator == (Object x, Object y) {
			bool xNull = (object)x == null || x.m_Destroyed;
			bool yNull = (object)y == null || y.m_Destroyed;
			if (xNull || yNull) {
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator != (Object x, Object y) { return !(x == y); }

		public static implicit operator bool (Object o) { return o != null; }

		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && this == null; }

		public override int GetHashCode () { return m_InstanceID; }

		public override string ToString () { return name; }

		public static T Instantiate<T> (T original) where T : Object {
			return (T)Engine.Clone(original);
		}

		public static void Destroy (Object obj) {
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// This accepts an object anywhere in a hierarchy and marks its root, while Unity only
			// keeps root objects (or components on them) across loads and warns for the others.
			go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in Engine.objects) {
				if (!go.m_Destroyed && go.activeInHierarchy) {
					foreach (Component c in go.m_Components) {
						if (type.IsInstanceOfType(c)) {
							return c;
						}
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_DontDestroy;
		internal bool m_Prefab;
		bool m_Activating;
		Transform m_Transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject () : this("New Game Object") { }

		public GameObject (string name) : this(name, typeof(Transform)) { }

		internal GameObject (string name, Type transformType) {
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_Active; } }

		/// <summary>
		/// Prefabs are never part of a scene, so they are never active in it.
		/// </summary>
		public bool activeInHierarchy {
			get {
				Transform t = m_Transform;
				while (t != null) {
					if (!t.m_GameObject.m_Active) {
						return false;
					}
					if (t.m_Parent == null) {
						return !t.m_GameObject.m_Prefab;
					}
					t = t.m_Parent;
				}
				return false;
			}
		}

		/// <summary>As in Unity, a change asked for while the object's own change is running is refused.</summary>
		public void SetActive (bool value) {
			if (m_Active == value) {
				return;
			}
			if (m_Activating) {
				Debug.LogError("GameObject is already being activated or deactivated.");
				return;
			}
			m_Active = value;
			m_Activating = true;
			Engine.RefreshTree(this);
			m_Activating = false;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type type) {
			Component c = AddSilently(type);
			Engine.InitSerializedDefaults(c, 0);
			Engine.Refresh(c);
			return c;
		}

		internal Component AddSilently (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type0) == null) {
					AddComponent(r.m_Type0);
				}
			}
			if (typeof(Transform).IsAssignableFrom(type)) {
				ReplaceTransform(type);
				return m_Transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour) {
				Engine.behaviours.Add((MonoBehaviour)c);
			}
			return c;
		}

		void ReplaceTransform (Type type) {
			if (m_Transform.GetType() == type) {
				return;
			}
			Transform old = m_Transform;
			Transform t = (Transform)Activator.CreateInstance(type);
			t.m_GameObject = this;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			t.m_Children = old.m_Children;
			foreach (Transform child in t.m_Children) {
				child.m_Parent = t;
			}
			if (t.m_Parent != null) {
				t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
			}
			m_Components[m_Components.IndexOf(old)] = t;
			m_Transform = t;
		}

		public T GetComponent<T> () {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent (Type type) {
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) {
					return c;
				}
			}
			return null;
		}

		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in m_Components.ToArray()) {
				if (c is MonoBehaviour) {
					Engine.Send(c, methodName, value);
				}
			}
		}

		/// <summary>
		/// Any tag string is accepted here, and an unknown tag gives null, unlike Unity, which
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject go in Engine.objects) {
				if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// An active object of the scene by its name, or by its path of names from a root object.
		/// </summary>
		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.objects) {
				if (!go.m_Destroyed && go.activeInHierarchy && (go.name == name || go.path == name)) {
					return go;
				}
			}
			return null;
		}

		internal string path {
			get { return m_Transform.m_Parent == null ? name : m_Transform.m_Parent.gameObject.path + "/" + name; }
		}
	}

	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public string tag {
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public override string name {
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T> () { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent (Type type) { return m_GameObject.GetComponent(type); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled != value) {
					m_Enabled = value;
					Engine.Refresh(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken, m_EnabledState, m_Started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName) {
			IEnumerator routine = (IEnumerator)Engine.Send(this, methodName, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		/// <summary>
		/// Stops the coroutines that were started by this method name.
		/// </summary>
		public void StopCoroutine (string methodName) {
			foreach (Coroutine c in Engine.coroutines) {
				if (c.m_Owner == this && c.m_MethodName == methodName) {
					c.m_Done = true;
				}
			}
		}

		public void StopAllCoroutines () {
			foreach (Coroutine c in Engine.coroutines) {
				if (c.m_Owner == this) {
					c.m_Done = true;
				}
			}
		}
	}

	public class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 local = (m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition;
			local = Quaternion.Inverse(m_LocalRotation) * local;
			return new Vector3(local.x / m_LocalScale.x, local.y / m_LocalScale.y, local.z / m_LocalScale.z);
		}

		public void Translate (Vector3 translation) {
			position += rotation * translation;
		}

		public void Rotate (Vector3 eulers) {
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}

		public void LookAt (Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) {
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		public void LookAt (Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt (Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild (int index) { return m_Children[index]; }

		public Transform FindChild (string name) {
			foreach (Transform child in m_Children) {
				if (child.name == name) {
					return child;
				}
			}
			return null;
		}

		public void SetParent (Transform p, bool worldPositionStays = true) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = p;
			if (p != null) {
				p.m_Children.Add(this);
			}
			// Only the world position and rotation are restored here, and the local scale stays as
			// it was, while Unity also changes the local scale to keep the world scale.
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
			if (wasActive != m_GameObject.activeInHierarchy) {
				Engine.RefreshTree(m_GameObject);
			}
		}

		public void SetAsLastSibling () {
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
				m_Parent.m_Children.Add(this);
			}
		}

		public IEnumerator GetEnumerator () { return m_Children.ToArray().GetEnumerator(); }
	}

	/// <summary>
	/// The transform of UI objects; the anchored position is its local x and y.
	/// </summary>
	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
	}
}
