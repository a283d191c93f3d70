// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			var newTransform = (Transform)Activator.CreateInstance(transformType, true);
			newTransform.ResetLifecycle(this);
			this.components.Add(newTransform);
			Engine.objects.Add(this);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		/// <summary>Copy of <paramref name="src"/> and its components (not its children), not yet registered.</summary>
		internal GameObject(GameObject src, Dictionary<object, object> map)
		{
			name = src.name; layer = src.layer; tag = src.tag; active = src.active;
			map[src] = this;
			foreach (var c in src.components) components.Add(CopyComponent(c, this, map));
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			// Once the object is destroyed, this stub adds nothing and returns null, where Unity
			// throws a MissingReferenceException.
			if (destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(transform)) return transform;
				var rt = (Transform)Activator.CreateInstance(type, true);
				rt.ResetLifecycle(this);
				rt.TakeOver(transform);
				components[0] = rt;
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.ResetLifecycle(this);
			components.Add(c);
			if (activeInHierarchy) Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) { foreach (var c in InChildren(includeInactive)) if (c is T t) return t; return default; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(includeInactive).OfType<T>().ToArray();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		// The object asked is always searched; below it, inactive objects only with includeInactive.
		IEnumerable<Component> InChildren(bool includeInactive)
		{
			foreach (var c in components.ToArray()) yield return c;
			foreach (var child in transform.children.ToArray())
				if (includeInactive || child.gameObject.activeSelf)
					foreach (var c in child.gameObject.InChildren(includeInactive)) yield return c;
		}
	}
}
