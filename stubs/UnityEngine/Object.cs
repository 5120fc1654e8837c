// Stand-in for the Unity engine (UnityEngine.dll): the scene's objects, their components and the life cycle
// that Unity runs on them, only as far as the game's code calls them. The frames are run by stubs/Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		// Textures and sprites live in managed memory here: dropping them is all that freeing takes
		public static void Destroy(Object obj)
		{
		}

		public static Object FindObjectOfType(Type type)
		{
			return GameObject.scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes; OnEnable or OnDisable runs at the next frame(), whereas Unity
			// calls them inside SetActive.
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// No Awake is ever called in this stub; Unity calls Awake on a new component of an
			// active object before AddComponent returns.
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
				return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		// Unity 4 shortcuts
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		private Transform _parent;
		private Vector3 eulerAngles;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		// Unity reads the angles back within 0-360
		public Vector3 localEulerAngles
		{
			get { return eulerAngles; }
			set { eulerAngles = new Vector3(wrap(value.x), wrap(value.y), wrap(value.z)); }
		}

		private static float wrap(float angle)
		{
			angle %= 360;
			return angle < 0 ? angle + 360 : angle;
		}
	}

	public class MonoBehaviour : Component
	{
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private readonly List<Stack<IEnumerator>> routines = new List<Stack<IEnumerator>>();
		private readonly List<Repeat> repeats = new List<Repeat>();
		internal bool enabledInScene;
		internal bool started;

		private class Repeat
		{
			public string method;
			public float next;
			public float rate;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// Returns nothing here; Unity's StartCoroutine returns a Coroutine that can be yielded on
		/// or stopped.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var stack = new Stack<IEnumerator>();
			stack.Push(routine);
			if (step(stack))
				routines.Add(stack);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			repeats.Add(new Repeat { method = methodName, next = Time.time + time, rate = repeatRate });
		}

		// Runs the coroutine up to its next yield; false once it has ended
		private bool step(Stack<IEnumerator> stack)
		{
			while (stack.Count > 0)
			{
				bool next;
				try
				{
					next = stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					return false;
				}
				if (!next)
					stack.Pop();
				else if (stack.Peek().Current is IEnumerator)
					stack.Push((IEnumerator)stack.Peek().Current);
				else
					return true;
			}
			return false;
		}

		private static bool ready(object wait)
		{
			if (wait is WaitForSeconds)
				return Time.time >= ((WaitForSeconds)wait).until;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			return true;
		}

		internal void call(string method)
		{
			var key = GetType().FullName + "." + method;
			MethodInfo info;
			if (!methods.TryGetValue(key, out info))
				methods[key] = info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (info == null)
				return;
			try
			{
				info.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// One frame of the scene, in the order Unity runs it
		internal static void frame()
		{
			Time.tick();
			var behaviours = GameObject.scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in behaviours)
			{
				bool enabled = b.gameObject.activeInHierarchy;
				if (enabled != b.enabledInScene)
				{
					b.enabledInScene = enabled;
					if (!enabled)
						b.routines.Clear();
					b.call(enabled ? "OnEnable" : "OnDisable");
				}
			}
			behaviours = behaviours.Where(b => b.enabledInScene).ToList();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				b.call("Start");
			}
			// FixedUpdate runs exactly once per frame here; Unity runs it on its fixed time step,
			// zero or several times in a frame.
			foreach (var b in behaviours)
				b.call("FixedUpdate");
			foreach (var b in behaviours)
				b.call("Update");
			foreach (var b in behaviours.Where(b => b.enabledInScene))
			{
				foreach (var stack in b.routines.ToList())
				{
					if (ready(stack.Peek().Current) && !b.step(stack))
						b.routines.Remove(stack);
				}
				foreach (var repeat in b.repeats.Where(r => Time.time >= r.next))
				{
					repeat.next += repeat.rate;
					b.call(repeat.method);
				}
			}
			Input.keysDown.Clear();
		}

		internal static void quit()
		{
			foreach (var b in GameObject.scene.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabledInScene).ToList())
				b.call("OnApplicationQuit");
		}
	}

	public class WaitForSeconds
	{
		internal readonly float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}

	public static class Time
	{
		private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		internal static void tick()
		{
			// Real seconds since this class was first used, with no time scale; Unity's time and
			// deltaTime follow Time.timeScale.
			float now = (float)clock.Elapsed.TotalSeconds;
			deltaTime = now - time;
			time = now;
		}
	}
}
