// Stand-in for the Unity engine: Object (fake null, Destroy, Instantiate, Find, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => this ? name + " (" + GetType().FullName + ")" : "null";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.pendingDestroys.Add((obj, Engine.timeD + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This stub marks the root of whatever object it is given; Unity applies
			// DontDestroyOnLoad only to root GameObjects and logs a warning for a child instead.
			if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Find(type).ToArray();

		static IEnumerable<Object> Find(Type type)
		{
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToArray())
					if (c && type.IsInstanceOfType(c)) yield return c;
			}
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

		internal Object RawCopy() => (Object)MemberwiseClone();

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// An Object with no GameObject is copied shallowly by MemberwiseClone, so
				// reference fields such as lists stay shared with the original; Unity's
				// Instantiate copies serialized data, so the clone gets its own lists.
				var copy = original.RawCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			GameObject root = CloneTree(srcGo, map, made);
			root.name = srcGo.name + "(Clone)";
			foreach (var go in made)
				foreach (var c in go.components)
					RemapFields(c, map);
			Transform src = srcGo.transform, rt = root.transform;
			if (parent != null) rt.Attach(parent);
			if (parent == null || worldPositionStays) { rt.position = src.position; rt.rotation = src.rotation; }
			Engine.objects.AddRange(made);
			Engine.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			var go = new GameObject(src, map);
			made.Add(go);
			foreach (var child in src.transform.children)
				CloneTree(child.gameObject, map, made).transform.Attach(go.transform);
			return go;
		}

		/// <summary>Components are copied field by field; references into the copied hierarchy point at the copies.</summary>
		internal static Component CopyComponent(Component src, GameObject owner, Dictionary<object, object> map)
		{
			// Every field is carried over, public or private, serialized or not; Unity's
			// Instantiate copies only serialized fields and leaves the others at the values a
			// fresh instance starts with.
			var c = (Component)src.RawCopy();
			c.ResetLifecycle(owner);
			if (c is Transform t) t.ResetHierarchy();
			map[src] = c;
			return c;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var f)) return f;
			var list = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
			{
				if (k == typeof(Object) || k == typeof(Component) || k == typeof(Transform) || k == typeof(RectTransform)) continue;
				list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			}
			return fieldCache[t] = list.ToArray();
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			foreach (var f in Fields(target.GetType()))
			{
				if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
				var v = f.GetValue(target);
				var n = CopyValue(v, map);
				if (!ReferenceEquals(v, n)) f.SetValue(target, n);
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A listener bound to an object of the copied hierarchy (a persistent call) follows the copy.
			if (v is Delegate del)
				return del.Target is Object o && map.TryGetValue(o, out var to) ? Delegate.CreateDelegate(del.GetType(), to, del.Method) : v;
			if (v == null || v is string || v is Type || v is MemberInfo) return v;
			if (map.TryGetValue(v, out var m)) return m;
			Type t = v.GetType();
			if (v is Object || t.IsValueType) return v;
			if (v is Array a)
			{
				var ca = (Array)a.Clone();
				map[v] = ca;
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) ca.SetValue(CopyValue(a.GetValue(i), map), i);
				return ca;
			}
			if (t.IsGenericType && (v is IList || v is IDictionary || t.GetGenericTypeDefinition() == typeof(HashSet<>)) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var c = Activator.CreateInstance(t);
				map[v] = c;
				if (v is IDictionary d)
					foreach (DictionaryEntry e in d) ((IDictionary)c).Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
				else if (v is IList l)
					foreach (var e in l) ((IList)c).Add(CopyValue(e, map));
				else
				{
					var add = t.GetMethod("Add");
					foreach (var e in (IEnumerable)v) add.Invoke(c, new[] { CopyValue(e, map) });
				}
				return c;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !(t.Namespace ?? "").StartsWith("System"))
			{
				var c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				map[v] = c;
				RemapFields(c, map);
				return c;
			}
			return v;
		}
	}
}
