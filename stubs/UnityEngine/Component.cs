// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour. Messages (Awake, Start,
// Update, OnTriggerEnter, SendMessage...) are found by name through reflection, private or public,
// as Unity does; coroutines and Invoke count scaled time and are run by Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		internal virtual Component Copy() { return (Component)MemberwiseClone(); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public bool CompareTag(string value) { return gameObject.CompareTag(value); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
					mb.Send(value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Host.Routine> routines = new List<Host.Routine>();
		internal List<Host.Invocation> invokes = new List<Host.Invocation>();

		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.awoken = copy.started = false;
			copy.routines = new List<Host.Routine>();
			copy.invokes = new List<Host.Invocation>();
			return copy;
		}

		static MethodInfo Find(Type type, string methodName)
		{
			// The search stops below MonoBehaviour, so the engine classes' own members never
			// answer a message.
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
				if (m != null) return m;
			}
			return null;
		}

		// Calls the named method with or without its one argument; an exception is logged, as Unity does.
		internal object Send(string methodName, object value = null)
		{
			MethodInfo m = Find(GetType(), methodName);
			if (m == null) return null;
			try
			{
				return m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartRoutine(Send(methodName) as IEnumerator, methodName); }

		Coroutine StartRoutine(IEnumerator e, string routineName)
		{
			var r = new Host.Routine { routine = e, name = routineName };
			if (e != null)
			{
				routines.Add(r);
				Host.Step(this, r);
			}
			// The returned Coroutine is empty, and Host resumes a routine that yields it on the
			// next frame, so yielding it does not wait for the started routine as it would in
			// Unity.
			return new Coroutine();
		}

		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Host.Invocation { name = methodName, at = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.name == methodName); }
	}
}
