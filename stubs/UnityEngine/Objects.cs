// Stand-in for the Unity engine's object model and frame loop: Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, Time, and Engine (the host-facing frame loop). It keeps a plain
// scene list and calls the scripts' messages by reflection, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed, dying;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>Takes effect at the end of the current frame.</summary>
		public static void Destroy(Object o)
		{
			if (o != null && !o.dying) { o.dying = true; Engine.destroyQueue.Add(o); }
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? ((Component)o).gameObject;
			g.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Engine.Components(Engine.objects))
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>Copies a GameObject with its children and components into the scene.</summary>
		public static Object Instantiate(Object original)
		{
			return Copy((GameObject)original, null);
		}

		static GameObject Copy(GameObject g, Transform parent)
		{
			GameObject n = new GameObject(g.name) { layer = g.layer, isStatic = g.isStatic, activeSelf = g.activeSelf };
			n.transform.SetParent(parent);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localRotation = g.transform.localRotation;
			n.transform.localScale = g.transform.localScale;
			foreach (Component c in g.components) {
				if (c is Transform) continue;
				// MemberwiseClone is a shallow copy: fields of the copied components still point
				// at the original's objects and share its arrays, unlike Unity's Instantiate,
				// which points references inside the copied hierarchy at the copies.
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = n;
				if (k is MonoBehaviour) ((MonoBehaviour)k).started = false;
				n.components.Add(k);
			}
			foreach (Transform child in g.transform.children) Copy(child.gameObject, n.transform);
			return n;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, kept;
		public int layer;
		public bool isStatic;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal bool active { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.active); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
		}

		/// <summary>Calls the method on every behaviour of this object and of each ancestor.</summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored, so RequireReceiver reports nothing when no method
			// is found, unlike Unity, which logs an error.
			for (Transform t = transform; t != null; t = t.parent) Engine.Send(t.gameObject, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Component GetComponentInChildren(Type type)
		{
			return Engine.Components(Engine.Tree(transform)).FirstOrDefault(type.IsInstanceOfType);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Engine.Components(Engine.Tree(transform)).OfType<T>().ToArray();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// enabled is a plain field here: changing it sends no OnEnable or OnDisable, unlike Unity,
		/// where setting the property sends them.
		/// </summary>
		public bool enabled = true;
	}

	public class WaitForEndOfFrame { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public bool useGUILayout = true;

		public static void print(object message) { Console.WriteLine(message); }

		/// <summary>Runs to the first yield now; `null` resumes next frame, WaitForEndOfFrame at this frame's end.</summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Advance(new Engine.Routine { owner = this, it = routine }); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

		/// <summary>Timers run in scaled time; they stop when this behaviour or its object is destroyed.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, left = time, rate = repeatRate });
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void SetParent(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return _parent; }
			set { Vector3 p = position; Quaternion r = rotation; SetParent(value); position = p; rotation = r; }
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set {
				if (_parent == null) { localPosition = value; return; }
				Vector3 l = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
				localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		/// <summary>Turns around a local axis by angle radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		public static int frameCount;
		public static float timeSinceLevelLoad;
	}

	/// <summary>
	/// The host-facing frame loop. Step runs one frame: Start, FixedUpdate and a physics step,
	/// Update, coroutines and timers, LateUpdate, visibility, OnGUI, then the end of frame
	/// (end-of-frame coroutines, pending destroys, a pending level load).
	/// </summary>
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator it; public bool atEnd; }
		internal class Timer { public MonoBehaviour owner; public string method; public float left, rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Timer> timers = new List<Timer>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Clears every object and the engine's static state (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) Kill(g, false);
			objects.Clear(); destroyQueue.Clear(); routines.Clear(); timers.Clear();
			Time.timeScale = 1; Time.frameCount = 0; Time.timeSinceLevelLoad = 0; Time.deltaTime = 0;
			Application.Reset(); Input.Reset(); GUI.Reset(); Physics.Reset(); PlayerPrefs.Reset(); Resources.Reset();
		}

		public static void Step(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.frameCount++;
			Time.timeSinceLevelLoad += Time.deltaTime;
			// Behaviours get Start only; no Awake or OnEnable is ever sent, unlike Unity, which
			// sends both before Start.
			for (bool any = true; any; ) {
				any = false;
				foreach (MonoBehaviour b in Behaviours())
					if (!b.started && b.enabled && !b.dying) { b.started = any = true; Call(b, "Start", null); }
			}
			// FixedUpdate runs exactly once per Step with the frame's scaled delta, unlike Unity,
			// which runs it zero or more times per frame on a fixed timestep.
			Run("FixedUpdate");
			Physics.Step();
			Run("Update");
			Resume(false);
			foreach (Timer t in timers.ToList()) {
				if (t.owner.dying || t.owner.gameObject.dying || t.owner.destroyed) { timers.Remove(t); continue; }
				t.left -= Time.deltaTime;
				if (t.left > 0) continue;
				if (t.rate > 0) t.left += t.rate; else timers.Remove(t);
				Call(t.owner, t.method, null);
			}
			Run("LateUpdate");
			Renderer.CheckVisibility();
			GUI.Begin();
			Run("OnGUI");
			Resume(true);
			EndFrame();
		}

		static void EndFrame()
		{
			Flush();
			int level = Application.pending;
			if (level < 0) return;
			Application.pending = -1;
			foreach (GameObject g in objects.ToList()) if (g.transform.parent == null && !g.kept) Kill(g, true);
			Flush();
			Application.loadedLevel = level;
			Time.timeSinceLevelLoad = 0;
			Application.scenes[level]();
			foreach (GameObject g in objects.ToList()) if (g.kept) Send(g, "OnLevelWasLoaded", level);
		}

		static void Flush()
		{
			while (destroyQueue.Count > 0) {
				List<Object> q = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in q) Kill(o, true);
			}
		}

		static void Kill(Object o, bool notify)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				foreach (Transform child in g.transform.children.ToList()) Kill(child.gameObject, notify);
				foreach (Component c in g.components.ToList()) Kill(c, notify);
				g.transform.SetParent(null);
				objects.Remove(g);
			}
			Component comp = o as Component;
			if (comp != null) {
				// Destroying sends OnDisable only; Unity follows it with OnDestroy, which this
				// stub never sends.
				if (notify && comp is MonoBehaviour) Call(comp, "OnDisable", null);
				comp.gameObject.components.Remove(comp);
			}
			o.dying = o.destroyed = true;
		}

		internal static List<MonoBehaviour> Behaviours() { return Components(objects).OfType<MonoBehaviour>().ToList(); }

		/// <summary>The live components of the active objects given.</summary>
		internal static IEnumerable<Component> Components(IEnumerable<GameObject> list)
		{
			return list.Where(g => g.active).SelectMany(g => g.components.ToList()).Where(c => !c.destroyed);
		}

		internal static IEnumerable<GameObject> Tree(Transform t)
		{
			yield return t.gameObject;
			foreach (Transform child in t.children.ToList())
				foreach (GameObject g in Tree(child)) yield return g;
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.dying && b.gameObject.active) Call(b, message, null);
		}

		/// <summary>Sends a message to every behaviour of the object, enabled or not.</summary>
		internal static void Send(GameObject g, string message, object arg)
		{
			if (!g.active) return;
			foreach (Component c in g.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) Call(c, message, arg);
		}

		static void Call(Component c, string message, object arg)
		{
			Type type = c.GetType();
			string key = type.FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Advance(Routine r)
		{
			if (r.owner.destroyed || r.owner.dying) return;
			// Coroutines stop only when their owner is destroyed; deactivating its object does not
			// stop them, unlike Unity.
			if (r.it.MoveNext()) { r.atEnd = r.it.Current is WaitForEndOfFrame; routines.Add(r); }
		}

		static void Resume(bool atEnd)
		{
			foreach (Routine r in routines.Where(x => x.atEnd == atEnd).ToList()) { routines.Remove(r); Advance(r); }
		}
	}
}
