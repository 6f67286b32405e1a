// Stand-in for the Unity 4 engine (UnityEngine), part 1: objects, components and transforms.
// Plain: it keeps the object tree and its state; Engine.cs runs the messages and the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the name alone, unlike Unity, which follows it with the type in brackets, as "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be copied here; any other Object fails the cast
			// and throws, unlike Unity, which also clones assets such as materials.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source.transform, null, map);
			clone.name = source.name + "(Clone)";
			// A field that points inside the cloned tree points at the clone's part.
			foreach (Component c in map.Values.OfType<Component>().ToList())
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
						Object value = f.GetValue(c) as Object, mapped;
						if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped))
							f.SetValue(c, mapped);
					}
			Engine.Refresh(clone);
			return map[original];
		}

		static GameObject Clone(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.gameObject.name);
			go.tag = source.gameObject.tag;
			go.layer = source.gameObject.layer;
			go.activeSelf = source.gameObject.activeSelf;
			go.transform.SetParent(parent);
			go.transform.localPosition = source.localPosition;
			go.transform.localRotation = source.localRotation;
			go.transform.localScale = source.localScale;
			map[source.gameObject] = go;
			map[source] = go.transform;
			foreach (Component c in source.gameObject.components.Skip(1)) {
				Component copy = (Component)c.Copy();
				copy.Reset();
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.children)
				Clone(child, go.transform, map);
			return go;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.Active().SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Active().SelectMany(go => go.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, kept;

		/// <summary>
		/// Any string is taken, unlike Unity, which throws when a tag is set that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		/// <summary>
		/// The host marks the root of a template as a prefab: never awakened, updated, found or hit.
		/// </summary>
		public bool isPrefab { get { return transform.root.gameObject.prefab; } set { prefab = value; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Activator.CreateInstance<T>();
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return transform.Subtree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		/// <summary>
		/// Calls the method on every script of an active object; a method that returns IEnumerator
		/// is started as a coroutine.
		/// </summary>
		public void SendMessage(string methodName)
		{
			var receivers = activeInHierarchy ? components.OfType<MonoBehaviour>().Where(m => Engine.Method(m.GetType(), methodName, 0) != null).ToList() : new List<MonoBehaviour>();
			if (receivers.Count == 0)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			foreach (MonoBehaviour m in receivers) {
				IEnumerator routine = Engine.Send(m, methodName) as IEnumerator;
				if (routine != null)
					m.StartCoroutine(routine);
			}
		}

		/// <summary>
		/// Matches the whole name only; a path with slashes, which Unity follows down the
		/// hierarchy, finds nothing here.
		/// </summary>
		public static GameObject Find(string name) { return Engine.Active().FirstOrDefault(go => go.name == name); }

		public static GameObject FindWithTag(string tag) { return Engine.Active().FirstOrDefault(go => go.tag == tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Active().Where(go => go.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal virtual void Reset() { destroyed = false; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set {
				_enabled = value;
				MonoBehaviour m = this as MonoBehaviour;
				if (m != null)
					Engine.Refresh(m);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		public Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Transform parent { get { return _parent; } }

		/// <summary>
		/// Keeps the local position, rotation and scale.
		/// </summary>
		public void SetParent(Transform parent)
		{
			// Unity's SetParent with one argument keeps the world position instead, changing the
			// local values to match the new parent.
			if (_parent != null)
				_parent.children.Remove(this);
			_parent = parent;
			if (parent != null)
				parent.children.Add(this);
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set {
				if (_parent == null) {
					localPosition = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
				localPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>
		/// Searches direct children by exact name only; a path with slashes, which Unity follows
		/// down, finds nothing here.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

		internal IEnumerable<Transform> Subtree()
		{
			return new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped, so AddComponent adds no required component, unlike Unity, which
		/// adds it alongside.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}
