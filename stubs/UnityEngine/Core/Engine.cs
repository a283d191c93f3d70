// Stand-in for the Unity engine: the player loop (frames, lifecycle messages, coroutines, Invoke timers) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>The frame loop; only the host and the tests drive it.</summary>
	public static class Engine
	{
		/// <summary>Simulated length of one frame in seconds.</summary>
		public static float DeltaTime { get; set; } = 0.02f;
		/// <summary>Builds the scene with the given build index; SceneManager.LoadScene calls it.</summary>
		public static Action<int> SceneBuilder { get; set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
		internal static double timeD, unscaledD;
		static int externalWork, pendingScene = -1;
		static bool inFrame;

		internal sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double due; public float rate; }

		public static void BeginExternalWork() => Interlocked.Increment(ref externalWork);
		public static void EndExternalWork() { if (Interlocked.Decrement(ref externalWork) < 0) Interlocked.Exchange(ref externalWork, 0); }

		public static void Step()
		{
			inFrame = true;
			try
			{
				ProcessDestroys();
				if (pendingScene >= 0) ApplyScene();
				unscaledD += DeltaTime; timeD += DeltaTime * Time.timeScale;
				Time.deltaTime = DeltaTime * Time.timeScale;
				Time.unscaledTime = (float)unscaledD; Time.time = (float)timeD;
				Time.frameCount++;
				Input.BeginFrame();
				for (int i = 0; i < 10 && Volatile.Read(ref externalWork) > 0; i++) Thread.Sleep(2);
				RunStarts();
				CallAll("Update");
				foreach (var co in coroutines.ToArray()) co.Resume(false);
				RunInvokes();
				// Runs exactly once per frame here, after Update, coroutines and Invoke timers,
				// with Time.deltaTime still the frame step. Unity instead runs FixedUpdate at the
				// fixed timestep, zero or more times per frame before Update, with deltaTime equal
				// to fixedDeltaTime.
				CallAll("FixedUpdate");
				CallAll("LateUpdate");
				foreach (var co in coroutines.ToArray()) co.Resume(true);
				ProcessDestroys();
				if (pendingScene >= 0) ApplyScene();
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

		public static void RunSeconds(float simulatedSeconds)
		{
			double end = unscaledD + simulatedSeconds - DeltaTime * 0.001;
			while (unscaledD < end) Step();
		}

		/// <summary>Steps until the condition holds (true) or the simulated time runs out (false).</summary>
		public static bool RunUntil(Func<bool> condition, float maxSimulatedSeconds)
		{
			double end = unscaledD + maxSimulatedSeconds - DeltaTime * 0.001;
			while (true)
			{
				if (condition()) return true;
				if (unscaledD >= end) return false;
				Step();
			}
		}

		/// <summary>Destroys every object and clears time, input, coroutines and timers; SceneBuilder is kept.</summary>
		public static void Reset()
		{
			foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
			timeD = unscaledD = 0; pendingScene = -1; externalWork = 0; DeltaTime = 0.02f;
			Time.Reset(); Input.Reset(); Screen.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		internal static void LoadScene(int index)
		{
			pendingScene = index;
			if (!inFrame) ApplyScene();
		}

		static void ApplyScene()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
			SceneBuilder?.Invoke(index);
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var go in objects.ToArray())
					foreach (var c in go.components.ToArray())
						if (c.enabledCalled && !c.started && c)
						{
							c.started = any = true;
							if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
						}
			}
		}

		static void CallAll(string method)
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c.enabledCalled && c.started && c) Call(c, method);
			}
		}

		static void RunInvokes()
		{
			foreach (var t in invokes.ToArray())
			{
				if (!invokes.Contains(t) || timeD + 1e-6 < t.due) continue;
				if (!t.owner) { invokes.Remove(t); continue; }
				if (t.rate > 0) t.due += t.rate; else invokes.Remove(t);
				Call(t.owner, t.method);
			}
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < pendingDestroys.Count;)
			{
				var p = pendingDestroys[i];
				if (p.due > timeD + 1e-6) { i++; continue; }
				pendingDestroys.RemoveAt(i);
				DestroyNow(p.obj);
			}
		}

		static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (var c in list[i].transform.children) list.Add(c.gameObject);
			return list;
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				var all = Subtree(go);
				foreach (var g in all) foreach (var c in g.components.ToArray()) Deactivate(c);
				foreach (var g in all)
					foreach (var c in g.components.ToArray())
					{
						if (c.awoken) Call(c, "OnDestroy");
						Kill(c);
					}
				foreach (var g in all) { g.destroyed = true; objects.RemoveRef(g); }
				go.transform.Detach();
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component of '" + o.name + "' is not permitted.");
			else if (o is Component comp)
			{
				Deactivate(comp);
				if (comp.awoken) Call(comp, "OnDestroy");
				Kill(comp);
				comp.gameObject.components.RemoveRef(comp);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				foreach (var co in coroutines.Where(x => x.owner == (object)mb).ToArray()) co.Stop();
				invokes.RemoveAll(t => t.owner == (object)mb);
			}
		}

		/// <summary>Brings every component below root in line with its activity: Awake, OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject root)
		{
			foreach (var go in Subtree(root))
			{
				foreach (var c in go.components.ToArray())
				{
					if (!c) continue;
					if (go.activeInHierarchy) Activate(c); else Deactivate(c);
				}
				if (!go.activeInHierarchy && coroutines.Count > 0)
					foreach (var co in coroutines.Where(x => x.owner.gameObject == (object)go).ToArray()) co.Stop();
			}
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c && c.IsEnabled && !c.enabledCalled && c.gameObject.activeInHierarchy) { c.enabledCalled = true; Call(c, "OnEnable"); }
		}

		internal static void Deactivate(Component c)
		{
			if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The most derived instance method of that name (any visibility) taking no or one parameter.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool oneArg)
		{
			if (methods.TryGetValue((type, name, oneArg), out var m)) return m;
			for (Type k = type; k != null && k != typeof(Component) && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (oneArg ? 1 : 0));
			return methods[(type, name, oneArg)] = m;
		}

		/// <summary>List.Remove compares with Equals, under which every destroyed object equals null; this compares references.</summary>
		internal static void RemoveRef<T>(this List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		internal static object Call(Component c, string name)
		{
			var m = FindMethod(c.GetType(), name, false);
			if (m == null) return null;
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine; resumed by the frame loop after Update (or at the end of the frame).</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int waitFrame;
		double waitTime;
		bool waitEndOfFrame;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop() { done = true; Engine.coroutines.Remove(this); }

		internal void Resume(bool endOfFrame)
		{
			if (done) return;
			if (!owner || !owner.gameObject.activeInHierarchy) { Stop(); return; }
			if (endOfFrame != waitEndOfFrame || Time.frameCount < waitFrame || Engine.timeD + 1e-6 < waitTime) return;
			if (waitFor != null && !waitFor.done) return;
			Run();
		}

		internal void Run()
		{
			waitEndOfFrame = false; waitFor = null; waitTime = 0;
			while (!done && stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				waitFrame = Time.frameCount + 1;
				switch (top.Current)
				{
					case WaitForSeconds w: waitTime = Engine.timeD + w.seconds; return;
					case WaitForEndOfFrame _: waitEndOfFrame = true; waitFrame = Time.frameCount; return;
					case Coroutine c: if (c.done) continue; waitFor = c; return;
					case IEnumerator e: stack.Push(e); continue;
					// Any other yielded value, including null, waits exactly one frame here. Unity
					// waits longer on some of them, for example on an AsyncOperation until it
					// finishes.
					default: return;
				}
			}
			if (!done) Stop();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Waited like a nested IEnumerator: MoveNext answers keepWaiting.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-6f;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}
}
