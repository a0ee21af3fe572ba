// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and coroutines, with EngineHost, the host's side of the frame loop.
// A plain stand-in so that the game's scripts run; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
	public class Object
	{
		public string name;
		[NonSerialized] internal bool destroyed;

		/// <summary>A destroyed object is false and equals null.</summary>
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a is null ? !b : b is null ? !a : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// Destruction happens at once here: the object reads as null right away, and a game object
		/// leaves the world at once. Unity instead waits until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject go) go.Kill();
			else if (o) o.destroyed = true;
		}

		/// <summary>
		/// Only a GameObject can be copied here, and any other Object throws NotSupportedException.
		/// Unity's Instantiate also accepts a component and returns the matching component of the
		/// cloned object.
		/// </summary>
		public static Object Instantiate(Object original) =>
			original is GameObject go ? go.Clone(go.transform.position, go.transform.rotation) : throw new NotSupportedException();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			original is GameObject go ? go.Clone(position, rotation) : throw new NotSupportedException();
	}
#pragma warning restore CS0660, CS0661

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public int layer;
		bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			EngineHost.objects.Add(this);
		}

		public bool active
		{
			get => activeSelf;
			set { activeSelf = value; EngineHost.Awaken(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		/// <summary>True while it and all its parents are active and it is not destroyed.</summary>
		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => !c.destroyed);

		public T AddComponent<T>() where T : Component
		{
			T c = Attach((T)Activator.CreateInstance(typeof(T), true));
			EngineHost.Awaken(c);
			return c;
		}

		T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
			return c;
		}

		/// <summary>Calls the method of that name, public or private, on each component.</summary>
		public void SendMessage(string methodName)
		{
			// A method that no component has is skipped silently here, unlike Unity, whose
			// SendMessage by default logs an error when nothing receives the message.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) EngineHost.Call(c, methodName);
		}

		internal void Kill()
		{
			if (destroyed) return;
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform) child.gameObject.Kill();
			transform.SetParent(null);
			EngineHost.objects.Remove(this);
		}

		/// <summary>Clones the whole hierarchy; references into it point at the clone, lists and arrays are copied.</summary>
		internal GameObject Clone(Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(null, map);
			root.name = name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			EngineHost.Awaken(root);
			return root;
		}

		GameObject CloneTree(Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(name) { layer = layer, activeSelf = activeSelf };
			go.transform.SetParent(parent);
			map[this] = go;
			map[transform] = go.transform;
			foreach (Component c in components)
				if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in transform) child.gameObject.CloneTree(go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Private fields are copied too, unless they are NonSerialized or readonly. Unity's
			// Instantiate copies only serialized fields, so other private fields start at their
			// defaults there.
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) f.SetValue(to, MapValue(f.GetValue(from), map));
		}

		static object MapValue(object value, Dictionary<object, object> map)
		{
			if (value is null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			return value;
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner.transform;
		public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		internal bool runs => enabled && !destroyed && gameObject.activeInHierarchy;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			if (EngineHost.Advance(co)) EngineHost.coroutines.Add(co);
			return co;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent
		{
			get => parentTransform;
			set { Vector3 p = position; Quaternion r = rotation; SetParent(value); position = p; rotation = r; }
		}

		internal void SetParent(Transform p)
		{
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public Vector3 position
		{
			get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void RotateAroundLocal(Vector3 axis, float angle) => Rotate(axis, angle);
		/// <summary>Turns about a world axis through the object.</summary>
		public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position, Vector3.up);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float wakeAt;
	}

	/// <summary>
	/// The host's side of the engine: the frame loop, input from the player and what the engine
	/// records for the host (sounds, gizmos, quit).
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<string> clicks = new HashSet<string>();
		internal static KeyCode keyDown;
		static KeyCode keyPressed;
		static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Names of the clips played, in order.</summary>
		public static readonly List<string> Sounds = new List<string>();
		/// <summary>What Gizmos drew, in order.</summary>
		public static readonly List<string> Drawn = new List<string>();
		public static bool QuitCalled { get; internal set; }
		/// <summary>Every live game object, in creation order.</summary>
		public static IReadOnlyList<GameObject> Objects => objects;

		/// <summary>Forgets the whole world, for a new scene.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.Kill();
			behaviours.Clear(); coroutines.Clear(); clicks.Clear(); Sounds.Clear(); Drawn.Clear();
			keyDown = keyPressed = KeyCode.None;
			frame = 0; Time.time = 0; QuitCalled = false;
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI.</summary>
		public static void Step()
		{
			frame++;
			Time.time = frame * Time.deltaTime;
			keyDown = keyPressed;
			keyPressed = KeyCode.None;
			MonoBehaviour[] live = behaviours.Where(b => b.runs).ToArray();
			foreach (MonoBehaviour b in live)
				if (!b.started && b.runs) { b.started = true; Call(b, "Start"); }
			Each(live, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.owner || (co.frame < frame && Time.time + 1e-4f >= co.wakeAt && !Advance(co))) coroutines.Remove(co);
			Each(live, "LateUpdate");
			Each(live, "OnGUI");
			clicks.Clear();
			keyDown = KeyCode.None;
			behaviours.RemoveAll(b => b.destroyed);
		}

		/// <summary>Runs frames until no coroutine is pending, at most cap of them, calling afterFrame after each.</summary>
		public static void RunUntilIdle(System.Action afterFrame = null, int cap = 5000)
		{
			for (int n = 0; coroutines.Count > 0 && n < cap; n++)
			{
				Step();
				afterFrame?.Invoke();
			}
		}

		/// <summary>Queues a click on the GUILayout button of that text, for the next frame.</summary>
		public static void Click(string button) => clicks.Add(button);

		/// <summary>Holds the key down for the next frame.</summary>
		public static void PressKey(KeyCode key) => keyPressed = key;

		static void Each(MonoBehaviour[] live, string method)
		{
			foreach (MonoBehaviour b in live)
				if (b.runs) Call(b, method);
		}

		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Awaken(c);
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		internal static void Awaken(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
		}

		/// <summary>An exception ends only this call and is written to the error output.</summary>
		internal static void Call(object target, string name)
		{
			if (!methods.TryGetValue((target.GetType(), name), out MethodInfo m))
			{
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				methods[(target.GetType(), name)] = m;
			}
			try { m?.Invoke(target, null); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}

		/// <summary>Runs a coroutine to its next yield; false once it has ended or thrown.</summary>
		internal static bool Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return false;
			}
			co.frame = frame;
			// Only WaitForSeconds causes a delay here; any other yielded value, including a nested
			// Coroutine, resumes on the next frame. Unity waits for a yielded Coroutine to finish.
			co.wakeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}
	}
}
