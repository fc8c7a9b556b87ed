// Stand-in for Unity's engine: GameObject, a scene object holding components, with tag, layer and
// active state; activating runs Awake (first time) and OnEnable, deactivating runs OnDisable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			var before = Hierarchy().Where(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			// Activation while Host.Build runs wakes nothing yet; Build wakes the new objects
			// after their references are filled.
			if (value) Host.Activate(this);
			else
				foreach (GameObject g in before)
					if (!g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour mb && mb.enabled && mb.awoken) mb.Send("OnDisable");
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Hierarchy())
				if (g.activeInHierarchy || g == this)
				{
					T found = g.GetComponent<T>();
					if (found != null) return found;
				}
			return default(T);
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public bool CompareTag(string value) { return tag == value; }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Send(methodName, value);
		}

		/// <summary>
		/// A tag that is not defined just finds nothing here and gives null, where Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}
}
