// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform and the scene's roots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Destroys at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				Engine.pendingDestroy.Add(obj);
		}

		public static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null))
				return;
			Engine.timers.Add(new Engine.Timer { owner = null, time = Time.time + delay, action = () => Destroy(obj) });
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return Engine.Clone(go, null);
			if (original is Component c)
			{
				GameObject copy = Engine.Clone(c.gameObject, null);
				return copy.GetComponent(c.GetType());
			}
			// Any other kind of object comes back as the same reference in this stub, unlike
			// Unity, which returns a new copy.
			return original;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			// Only a GameObject is accepted here and a Component fails the cast, while Unity
			// copies the component's GameObject and returns the matching component.
			GameObject copy = Engine.Clone((GameObject)original, parent);
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				foreach (Transform t in root.transform.Walk())
				{
					// Only component types are searched, and inactive objects are searched too;
					// Unity's FindObjectOfType skips inactive objects.
					if (typeof(Component).IsAssignableFrom(typeof(T)))
					{
						Component c = t.gameObject.FindComponent(typeof(T));
						if (c != null)
							return c as T;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		internal bool isPrefab;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObjectRef = this;
			components.Add(t);
			Engine.roots.Add(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type type in types)
				AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Sets the flag without sending messages (used while cloning).</summary>
		internal void SetActiveSilently(bool value)
		{
			active = value;
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool before = activeInHierarchy;
			active = value;
			bool after = activeInHierarchy;
			if (before != after)
				Engine.ActivationChanged(this, after);
		}

		/// <summary>
		/// Finds an object by name or by a path from a root ("a/b/c"). The scene is not written, so a
		/// path that nothing holds is made.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			if (parts.Length == 1)
			{
				foreach (GameObject root in Engine.roots.ToArray())
					foreach (Transform t in root.transform.Walk())
						if (t.name == name && t.gameObject.activeInHierarchy)
							return t.gameObject;
			}
			GameObject top = Engine.roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed);
			if (top == null)
				top = new GameObject(parts[0]);
			if (parts.Length == 1)
				return top;
			return top.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		/// <summary>The scene is not written, so an object asked for a component it lacks gets one.</summary>
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
				c = AddComponent(type);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type)
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Transform t in transform.Walk())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.FindComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			// When no child holds one, this falls back to GetComponent, which can add the
			// component to this object, whereas Unity returns null.
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Transform t in transform.Walk())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.components)
					if (c is T x && !c.destroyed)
						list.Add(x);
			}
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObjectRef = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb)
					Engine.Call(mb, methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored; Unity logs an error under RequireReceiver when no
			// component has the method.
			SendMessage(methodName, value);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject
		{
			get { return gameObjectRef; }
		}

		public Transform transform
		{
			get { return gameObjectRef.transform; }
		}

		public override string name
		{
			get { return gameObjectRef.name; }
			set { gameObjectRef.name = value; }
		}

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return gameObjectRef.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return gameObjectRef.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectRef.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return gameObjectRef.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObjectRef.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObjectRef.GetComponentsInChildren<T>(includeInactive);
		}

		public T[] GetComponents<T>()
		{
			return gameObjectRef.GetComponents<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObjectRef.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObjectRef.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentRef == null ? this : parentRef.root; }
		}

		public Vector3 position
		{
			// World position is the sum of local positions up the parent chain, leaving out the
			// parent rotation and scale that Unity applies.
			get { return parentRef == null ? localPosition : parentRef.position + localPosition; }
			set { localPosition = parentRef == null ? value : value - parentRef.position; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (parentRef == p)
				return;
			bool before = gameObject.activeInHierarchy;
			if (parentRef != null)
				parentRef.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			// worldPositionStays is ignored: localPosition is kept, so the world position moves
			// with the new parent, whereas Unity with true changes the local values to keep it.
			parentRef = p;
			if (p != null)
				p.children.Add(this);
			else
				Engine.roots.Add(gameObject);
			bool after = gameObject.activeInHierarchy;
			if (before != after)
				Engine.ActivationChanged(gameObject, after);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetAsLastSibling()
		{
			if (parentRef == null)
				return;
			parentRef.children.Remove(this);
			parentRef.children.Add(this);
		}

		/// <summary>
		/// Finds a child by a path ("a/b/c"). The scene is not written, so the missing objects on the
		/// path are made.
		/// </summary>
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = cur.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (next == null)
				{
					GameObject go = new GameObject(part);
					go.transform.SetParent(cur);
					next = go.transform;
				}
				cur = next;
			}
			return cur;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			// Only a z rotation toward the target in the x-y plane is set; Unity turns the
			// transform so its forward axis points at the target.
			localEulerAngles = new Vector3(0, 0, (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI));
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		/// <summary>This transform and every one below it, depth first.</summary>
		internal IEnumerable<Transform> Walk()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform t in c.Walk())
					yield return t;
		}

		/// <summary>The path from the root, "a/b/c".</summary>
		public string Path()
		{
			return parentRef == null ? name : parentRef.Path() + "/" + name;
		}
	}
}
