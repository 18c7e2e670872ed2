// Stand-in for the Unity engine (UnityEngine): the frame loop that the start drives, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's part: the scene's roots, the messages Unity sends, coroutines, Invoke and the
	/// frame loop. The start calls <see cref="Frame"/>.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public Action action;
			public float time;
			public float repeat = -1;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Timer> timers = new List<Timer>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static long frameCount;
		internal static double clock;
		internal static float delta;

		/// <summary>True once Application.Quit was called.</summary>
		public static bool quit;

		/// <summary>The objects at the top of the scene.</summary>
		public static IList<GameObject> Roots
		{
			get { return roots.Where(r => !r.destroyed).ToList(); }
		}

		/// <summary>At quit, as Unity does, every object is destroyed (OnDisable, OnDestroy).</summary>
		public static void DestroyAll()
		{
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
		}

		/// <summary>What the start puts in a prefab of that name (the scene's prefabs are not written).</summary>
		public static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

		/// <summary>
		/// A prefab: an object of that name outside the scene, blank unless the start says what it
		/// holds. Its components wake only in the copies Instantiate makes.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			roots.Remove(go);
			go.isPrefab = true;
			Action<GameObject> build;
			if (prefabs.TryGetValue(name, out build))
				build(go);
			return go;
		}

		/// <summary>Runs one frame of <paramref name="seconds"/> on the loop's clock.</summary>
		public static void Frame(float seconds)
		{
			frameCount++;
			// Time moves only by the seconds the caller passes, not by the wall clock as in Unity.
			delta = seconds;
			clock += seconds;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && mb.awoken && Live(mb))
				{
					mb.started = true;
					object r = Call(mb, "Start", null);
					if (r is IEnumerator e)
						StartCoroutine(mb, e, null);
				}
			}
			// This loop sends Start, Update, LateUpdate and OnGUI but no FixedUpdate, unlike
			// Unity.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Live(mb))
					Call(mb, "Update", null);
			foreach (Timer t in timers.Where(t => t.time <= Time.time).OrderBy(t => t.time).ToArray())
			{
				if (!timers.Contains(t))
					continue;
				if (t.repeat >= 0)
					t.time = Time.time + Math.Max(t.repeat, 0.0001f);
				else
					timers.Remove(t);
				if (t.action != null)
					Guard(t.action);
				else if (!t.owner.destroyed)
					Call(t.owner, t.method, null);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				foreach (Coroutine c in mb.coroutines.ToArray())
					c.Step();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Live(mb))
					Call(mb, "LateUpdate", null);
			GUI.lastLabel = null;
			// Unity may call OnGUI several times a frame, once per GUI event; here it runs once.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Live(mb))
					Call(mb, "OnGUI", null);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>Calls a method by name, public or not, declared on the object's class or a base.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			Type type = mb.GetType();
			MethodInfo m;
			lock (methods)
			{
				if (!methods.TryGetValue((type, name), out m))
				{
					for (Type t = type; t != null && m == null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(x => x.Name == name && x.GetParameters().Length <= 1)
							.OrderBy(x => x.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1)
							.FirstOrDefault();
					methods[(type, name)] = m;
				}
			}
			if (m == null)
				return null;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			owner.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				// A stand-in's own parts (a slider's foreground, say) are there as soon as it is.
				if (c.GetType().Assembly == typeof(Engine).Assembly)
					FillFields(mb);
				if (mb.gameObject.activeInHierarchy)
					Wake(mb);
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			FillFields(mb);
			Call(mb, "Awake", null);
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Call(mb, "OnEnable", null);
		}

		/// <summary>
		/// The scene is not written: each null public or [SerializeField] field of a GameObject or
		/// component type gets a child object named after the field, holding that component.
		/// </summary>
		static void FillFields(MonoBehaviour mb)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (f.GetCustomAttribute<HideInInspector>() != null || f.GetCustomAttribute<NonSerializedAttribute>() != null)
						continue;
					bool isObject = f.FieldType == typeof(GameObject);
					bool isComponent = typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract;
					if (!isObject && !isComponent)
						continue;
					if (!ReferenceEquals(f.GetValue(mb), null))
						continue;
					// A field Unity would leave null here gets a child of the field's name, and an
					// existing live child of that name is reused rather than a second one made.
					Transform child = mb.transform.children.FirstOrDefault(x => x.name == f.Name && !x.destroyed);
					if (child == null)
					{
						GameObject go = new GameObject(f.Name);
						go.transform.SetParent(mb.transform);
						child = go.transform;
					}
					f.SetValue(mb, isObject ? (object)child.gameObject : child.gameObject.GetComponent(f.FieldType));
				}
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Transform t in go.transform.Walk().ToArray())
			{
				if (t != go.transform && !t.gameObject.activeSelf)
					continue;
				if (t != go.transform && !IsActiveUpTo(t, go.transform))
					continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed)
						continue;
					if (nowActive)
					{
						if (!mb.awoken)
							Wake(mb);
						else if (mb.enabled)
							Call(mb, "OnEnable", null);
					}
					else
					{
						if (mb.awoken && mb.enabled)
							Call(mb, "OnDisable", null);
						mb.StopAllCoroutines();
					}
				}
			}
		}

		static bool IsActiveUpTo(Transform t, Transform top)
		{
			for (Transform p = t; p != top; p = p.parentRef)
				if (!p.gameObject.activeSelf)
					return false;
			return true;
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed)
				return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				if (go.transform.parentRef != null)
					go.transform.parentRef.children.Remove(go.transform);
				else
					roots.Remove(go);
				go.destroyed = true;
			}
			else if (o is Component c)
			{
				if (c is Transform)
					DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, "OnDisable", null);
				if (mb.awoken)
					Call(mb, "OnDestroy", null);
				mb.StopAllCoroutines();
				timers.RemoveAll(t => t.owner == mb);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		/// <summary>Copies a hierarchy with its components and their field values, named "X(Clone)".</summary>
		internal static GameObject Clone(GameObject original, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, parent, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is Component src) || src is Transform)
					continue;
				Component dst = (Component)pair.Value;
				for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				{
					// Unity's Instantiate copies serialized fields only; here every instance field
					// is copied, private and non-serialized ones included, apart from the engine's
					// bookkeeping fields and readonly ones.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.Name == "gameObjectRef" || f.Name == "coroutines" || f.Name == "awoken" || f.Name == "started" || f.Name == "destroyed" || f.IsInitOnly)
							continue;
						f.SetValue(dst, Remap(f.GetValue(src), map));
					}
				}
			}
			foreach (var pair in map)
				if (pair.Value is GameObject g && !g.destroyed)
					g.SetActiveSilently(((GameObject)pair.Key).activeSelf);
			bool active = copy.activeInHierarchy;
			copy.SetActiveSilently(false);
			if (active)
				copy.SetActive(true);
			else if (original.activeSelf)
				copy.SetActiveSilently(true);
			return copy;
		}

		/// <summary>A reference into the copied hierarchy points at the copy; arrays and lists are copied too.</summary>
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object ov && !ReferenceEquals(ov, null) && map.TryGetValue(ov, out Object inside))
				return inside;
			if (v is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			// Lists and arrays of other element types, and other class instances, stay shared with
			// the original, whereas Unity gives the copy its own copy of serialized lists.
			return v;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.SetActiveSilently(false);
			copy.transform.SetParent(parent);
			copy.layer = original.layer;
			copy.tag = original.tag;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObjectRef = copy;
				copy.components.Add(n);
				if (n is MonoBehaviour mb)
					behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform child in original.transform.children.ToArray())
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}
	}
}
