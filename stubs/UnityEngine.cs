/*
 * Stand-in for the Unity engine: only the members that src/ calls, plus the hooks that the host
 * uses to run frames. Objects, components, messages, coroutines and the frame loop work as in the
 * engine; there is no renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Removed at the end of the frame in which t seconds have passed.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			go.keep = true;
		}
		/// <summary>
		/// Copies keep the original's name and ignore rotation, unlike Unity, which appends (Clone)
		/// to the name and applies the rotation.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : GameObject
		{
			GameObject copy = original.Clone(null);
			copy.transform.position = position;
			copy.WakeAll();
			return (T)copy;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		internal static void DestroyDue()
		{
			foreach (var pair in doomed.Where(p => p.Value <= Time.time).ToList())
			{
				doomed.Remove(pair);
				if (pair.Key is GameObject go) go.Kill();
				else if (pair.Key is Component c && c) { c.gameObject.components.Remove(c); c.destroyed = true; }
			}
		}
		internal static void ClearDestroyQueue() { doomed.Clear(); }
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep;
		/// <summary>Host hook: a prefab asset stays out of the scene, only its copies take part.</summary>
		public bool prefab;
		bool active = true;
		public Transform transform;

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			all.Add(this);
			foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
		}
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && !prefab && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy && !SceneManager.loading) Toggle(!was);
		}
		void Toggle(bool on)
		{
			foreach (var b in components.OfType<Behaviour>().ToList())
			{
				if (on) b.Wake();
				else
				{
					if (b.awake && b.enabled) b.Send("OnDisable");
					Coroutine.StopAll(b);
				}
			}
			foreach (var child in transform.children.ToList())
				if (child.gameObject.active) child.gameObject.Toggle(on);
		}
		internal void WakeAll()
		{
			if (!activeInHierarchy) return;
			foreach (var b in components.OfType<Behaviour>().Where(b => !b.awake).ToList()) b.Wake();
			foreach (var child in transform.children.ToList()) child.gameObject.WakeAll();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (activeInHierarchy && !SceneManager.loading && c is Behaviour b) b.Wake();
			return c;
		}
		void Attach(Component c)
		{
			c.gameObject = this;
			c.name = name;
			components.Add(c);
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		internal GameObject Clone(Transform parent)
		{
			var copy = (GameObject)MemberwiseClone();
			copy.prefab = false;
			copy.keep = false;
			copy.components = new List<Component>();
			foreach (var c in components)
			{
				// Fields are copied shallowly, so a reference from one component to another object
				// in the copied hierarchy still points at the original, unlike Unity, which
				// redirects it to the matching copy.
				var cc = c.Copy();
				if (c == transform) copy.transform = (Transform)cc;
				copy.Attach(cc);
			}
			if (parent) { copy.transform.parentTransform = parent; parent.children.Add(copy.transform); }
			all.Add(copy);
			foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}
		internal void Kill()
		{
			if (destroyed) return;
			if (activeInHierarchy) Toggle(false);
			destroyed = true;
			foreach (var child in transform.children.ToList()) child.gameObject.Kill();
			if (transform.parent) transform.parent.children.Remove(transform);
			foreach (var c in components) c.destroyed = true;
			all.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal Component Copy()
		{
			var c = (Component)MemberwiseClone();
			if (c is Behaviour b) b.awake = b.started = false;
			if (c is Transform t) { t.children = new List<Transform>(); t.parentTransform = null; }
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awake, started;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awake && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
			}
		}
		internal void Wake()
		{
			if (!awake) { awake = true; Send("Awake"); }
			if (isEnabled && gameObject.activeInHierarchy) Send("OnEnable");
		}
		/// <summary>Calls a message method of any access level, as the engine does.</summary>
		internal void Send(string message)
		{
			for (Type type = GetType(); type != typeof(Behaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null) continue;
				try { method.Invoke(this, null); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs to the first yield now; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!this || !gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			co.Advance();
			return co;
		}
		public void StopAllCoroutines() { Coroutine.StopAll(this); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine
	{
		static readonly List<Coroutine> waiting = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		float until;
		int frame;

		internal void Advance()
		{
			if (!routine.MoveNext()) return;
			until = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			frame = Time.frameCount;
			waiting.Add(this);
		}
		internal static void StopAll(Behaviour owner) { waiting.RemoveAll(c => c.owner == (object)owner); }
		internal static void ResumeDue()
		{
			foreach (var co in waiting.ToList())
			{
				if (!waiting.Contains(co) || co.frame >= Time.frameCount || co.until > Time.time) continue;
				// A file request is done by the next frame, however short the frame is.
				while (co.routine.Current is WWW w && !w.isDone) System.Threading.Thread.Yield();
				waiting.Remove(co);
				if (co.owner && co.owner.gameObject.activeInHierarchy) co.Advance();
			}
		}
		internal static void Clear() { waiting.Clear(); }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Host hook: the engine's frame loop.</summary>
	public static class PlayerLoop
	{
		/// <summary>One frame of dt seconds: Start, Update, coroutines, destroys, then a pending scene load.</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.time += dt;
			var live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awake).ToList();
			bool Running(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }
			foreach (var b in live.Where(b => !b.started && Running(b))) { b.started = true; b.Send("Start"); }
			foreach (var b in live.Where(b => b.started && Running(b))) b.Send("Update");
			Coroutine.ResumeDue();
			Object.DestroyDue();
			Input.pressed.Clear();
			SceneManager.LoadPending();
		}
		/// <summary>Drops every object and queue, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (var go in GameObject.all.ToList()) go.Kill();
			Coroutine.Clear();
			Object.ClearDestroyQueue();
			Input.pressed.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Application.quit = false;
			SceneManager.active = SceneManager.pending = -1;
		}
	}

	public static class Time
	{
		public static float time;
		public static int frameCount;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		/// <summary>Host hook: the key goes down in the next frame.</summary>
		public static void Press(KeyCode key) { pressed.Add(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>Host hook: set once Quit was called.</summary>
		public static bool quit;
		/// <summary>
		/// Only sets the flag and logs, unlike a Unity player, which closes.
		/// </summary>
		public static void Quit() { quit = true; Debug.Log("Application.Quit"); }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		/// <summary>
		/// Writes each component in full in the current culture, unlike Unity, which rounds to a
		/// fixed number of decimals.
		/// </summary>
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	/// <summary>
	/// Returns the all-zero quaternion, unlike Unity's identity, whose w is 1.
	/// </summary>
	public struct Quaternion { public static Quaternion identity { get { return new Quaternion(); } } }

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 lossyScale
		{
			get { return parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
		}
		/// <summary>Keeps the world position and scale, as the engine does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = lossyScale;
				if (parentTransform) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value is null) { localScale = world; return; }
				value.children.Add(this);
				Vector3 p = value.lossyScale;
				localScale = new Vector3(world.x / p.x, world.y / p.y, world.z / p.z);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public int buildIndex; }

	public static class SceneManager
	{
		/// <summary>Host hook: builds the objects of a scene, as the editor's saved scene would.</summary>
		public static UnityEngine.Events.UnityAction<int> sceneBuilder;
		/// <summary>Host hook: called once a loaded scene's objects are awake.</summary>
		public static UnityEngine.Events.UnityAction<int> sceneLoaded;
		internal static bool loading;
		internal static int active = -1, pending = -1;

		public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
		/// <summary>Loads at the end of the frame, dropping what DontDestroyOnLoad does not keep.</summary>
		public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

		internal static void LoadPending()
		{
			if (pending < 0) return;
			active = pending;
			pending = -1;
			foreach (var go in GameObject.all.Where(g => !g.keep && g.transform.parent is null).ToList()) go.Kill();
			loading = true;
			try { sceneBuilder?.Invoke(active); }
			finally { loading = false; }
			foreach (var go in GameObject.all.Where(g => g.transform.parent is null).ToList()) go.WakeAll();
			sceneLoaded?.Invoke(active);
		}
	}
}
