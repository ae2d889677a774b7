// Stand-in for the game engine (UnityEngine): objects, components, transforms and behaviours.
// Objects live in the scene that EngineHost keeps; prefabs are objects kept out of it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : IsNull(this) && o == null; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original) { return EngineHost.Clone((GameObject)original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone((GameObject)original, position, rotation);
		}

		/// <summary>Removes the object at the end of the frame, calling OnDestroy.</summary>
		public static void Destroy(Object o)
		{
			if (o is Component c && !(o is Transform))
				EngineHost.pendingComponentDestroys.Add(c);
			else if (o is GameObject g)
				EngineHost.pendingDestroys.Add(g);
		}

		/// <summary>Keeps the object's root through scene loads.</summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component c ? c.gameObject : (GameObject)o;
			g.transform.root.gameObject.keptOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool inScene;
		internal bool keptOnLoad;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			AddComponentInstance(new Transform());
			if (inScene)
				EngineHost.sceneObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return activeSelfFlag && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			activeSelfFlag = value;
			if (value)
				EngineHost.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			AddComponentInstance(c);
			if (inScene && activeInHierarchy)
				EngineHost.Awake(c);
			return c;
		}

		internal void AddComponentInstance(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			foreach (GameObject g in EngineHost.Tree(this, false))
			{
				T t = g.GetComponent<T>();
				if (t != null)
					return t;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (GameObject g in EngineHost.Tree(this, false))
				foreach (Component c in g.components)
					if (c is T t && !c.destroyed)
						found.Add(t);
			return found.ToArray();
		}

		/// <summary>Calls the named method on every component of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				received |= EngineHost.Invoke(c, methodName, value);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in EngineHost.sceneObjects)
				if (g.name == name && !g.destroyed && g.activeInHierarchy)
					return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.sceneObjects.FindAll(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public void StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			coroutines.Add(c);
			c.Step();
		}

		public static void print(object message) { Debug.Log(message); }
	}

	internal class Coroutine
	{
		internal IEnumerator routine;
		internal float resumeTime;
		internal bool done;

		/// <summary>Runs the routine to its next yield; a WaitForSeconds holds it for that much scaled time.</summary>
		internal void Step()
		{
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Position, rotation and scale. A child's position follows its parent's position; rotation is
	/// kept local and composed with the parents'.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
			set { localPos = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>The scale of x in the world: this object's times its parents'.</summary>
		internal float lossyScaleX
		{
			get { return parentTransform == null ? localScale.x : parentTransform.lossyScaleX * localScale.x; }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		/// <summary>Setting a parent keeps the world position; a child of a prefab leaves the scene with it.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
					if (!value.gameObject.inScene && gameObject.inScene)
						EngineHost.LeaveScene(gameObject);
				}
				position = world;
			}
		}

		/// <summary>Finds a child by name or by a path such as "a/b", inactive children too.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.Find(t => t.gameObject.name == part && !t.gameObject.destroyed);
				if (current == null)
					return null;
			}
			return current;
		}
	}
}
