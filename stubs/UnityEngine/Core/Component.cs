// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		internal bool awoken, enabledCalled, started;

		internal void ResetLifecycle(GameObject go) { owner = go; awoken = enabledCalled = started = false; }

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag { get => owner.tag; set => owner.tag = value; }
		internal virtual bool IsEnabled => true;

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		/// <summary>
		/// Only compares strings. Unity also reports an error when the tag is not defined in the
		/// project, which this stub never does.
		/// </summary>
		public bool CompareTag(string t) => owner.tag == t;
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (!destroyed && gameObject.activeInHierarchy)
				{
					if (value) Engine.Activate(this);
					else Engine.Deactivate(this);
				}
			}
		}
		public bool isActiveAndEnabled => enabledFlag && this && gameObject.activeInHierarchy;
		internal override bool IsEnabled => enabledFlag;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null) ?? Engine.FindMethod(GetType(), methodName, value == null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Start((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			Engine.coroutines.Add(co);
			co.Run();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName).ToArray()) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this).ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (Engine.FindMethod(GetType(), methodName, false) == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			Engine.invokes.Add(new Engine.InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(t => t.owner == this && t.method == methodName);
	}
}
