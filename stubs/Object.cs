// Stand-in for the Unity engine: objects, game objects, components and script messages, plainly,
// as far as the project's scripts call them. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, DontSave = 52 }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// These attributes drop their arguments in this stub; Unity's HeaderAttribute, RangeAttribute
	/// and TooltipAttribute keep them in public fields (header, min and max, tooltip).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public partial class Object
	{
		internal bool destroyed;
		string objectName = "";
		public HideFlags hideFlags;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : (o == null && !this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		// A prefab is an object kept under an inactive root, so it neither runs nor is found; its
		// clone comes out at the scene's root with the prefab's own activeSelf.
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, null, null, parent); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Here a child's call marks its whole root as kept on load; Unity applies
			// DontDestroyOnLoad only to root objects and, given a child, warns and keeps nothing.
			if (go) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		internal virtual void DestroyNow() { destroyed = true; }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneObjects(source, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			if (parent) clone.transform.SetParent(parent, false);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			if (clone.activeInHierarchy) clone.Activate();
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.activeSelfValue = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform)
				CloneObjects(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		// Serialized fields are copied: public or [SerializeField] ones of scripts, all fields of
		// the engine's own components; references into the cloned hierarchy point at the clones.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Other reference values, such as a dictionary or an instance of a plain serializable
			// class, come back unchanged, so the clone shares them with the original; Unity
			// deep-copies serializable classes and does not serialize dictionaries, so its clone
			// keeps its own initializer value for those.
			return value;
		}
	}

	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true) { foreach (Type t in types) AddComponent(t); }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Host.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			if (!value && was) Deactivate();
			activeSelfValue = value;
			if (value && activeInHierarchy) Activate();
		}

		// Awake (once) and OnEnable for every component below that is now active.
		internal void Activate()
		{
			foreach (Component c in components.ToArray()) c.Wake();
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf) child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf) child.gameObject.Deactivate();
			foreach (Component c in components.ToArray())
				if (c is Behaviour b && b.enabled && c.awoken) c.Send("OnDisable");
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		public static GameObject Find(string name)
		{
			// Only an exact name matches here; Unity also reads a name that holds '/' as a path
			// down the hierarchy.
			foreach (GameObject go in Host.Objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// Every primitive here gets an empty mesh and a BoxCollider; Unity gives it the
			// shape's mesh, a default material and a matching collider (a SphereCollider for a
			// sphere, a CapsuleCollider for a capsule or cylinder, a MeshCollider for a plane or
			// quad).
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool wasActive = activeInHierarchy;
			if (wasActive) Deactivate();
			foreach (Transform child in transform) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
				if (c.awoken) c.Send("OnDestroy");
			foreach (Component c in components) c.destroyed = true;
			if (transform.parent) transform.parent.children.Remove(transform);
			destroyed = true;
		}
	}

	public partial class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found)
		{
			// Components on inactive children are collected too, and GetComponentInChildren takes
			// the first of this list; Unity's versions called without includeInactive skip objects
			// that are not active in the hierarchy.
			foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) found.Add(x);
			foreach (Transform child in t) Collect(child, found);
		}

		internal void Wake()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Send("Awake"); }
			if (this is Behaviour b && b.enabled && gameObject.activeInHierarchy && !destroyed) Send("OnEnable");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Behaviour b && b.enabled && awoken && gameObject.activeInHierarchy) Send("OnDisable");
			if (awoken) Send("OnDestroy");
			destroyed = true;
			gameObject.components.Remove(this);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (methods.TryGetValue((type, message), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message && m.GetParameters().Length <= 1) { found = m; break; }
			methods[(type, message)] = found;
			return found;
		}

		// A message reaches a public or private method of that name, as in Unity; an exception
		// is logged and the frame goes on.
		internal bool Send(string message, object arg = null)
		{
			MethodInfo m = FindMessage(GetType(), message);
			if (m == null) return false;
			try { m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}

	public partial class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				if (awoken && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}
}
