// Stand-in for Unity's Android Java bridge: records every call as "ClassName.Method(args)"; object results are placeholders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Calls.Add("new " + className + "(" + Format(args) + ")");
		}

		internal AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) => Record(methodName, args);

		public T Call<T>(string methodName, params object[] args) => Result<T>(Record(methodName, args));

		public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Record(methodName, args));

		public T GetStatic<T>(string fieldName) => Result<T>(className + "." + fieldName);

		public override string ToString() => className;

		string Record(string methodName, object[] args)
		{
			var call = className + "." + methodName + "(" + Format(args) + ")";
			Calls.Add(call);
			Debug.Log("[Android] " + call);
			return className + "." + methodName;
		}

		/// <summary>
		/// Nothing reaches Java here: a string result is the call's name, an object result a new
		/// placeholder named after it, anything else default(T).
		/// </summary>
		static T Result<T>(string name)
		{
			if (typeof(T) == typeof(string)) return (T)(object)name;
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		static string Format(object[] args) => string.Join(", ", args.Select(a => a?.ToString() ?? "null"));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
