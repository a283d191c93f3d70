// Stand-in for the vendor SDKs' native side: answers that arrive on a later frame, and buttons held for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class VendorRunner : MonoBehaviour
	{
		static VendorRunner instance;
		static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
		static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();

		/// <summary>Fired when the runner is made anew, i.e. at the start and after Engine.Reset destroyed the old one.</summary>
		internal static event Action Restarted;

		static void Ensure()
		{
			if (instance != null) return;
			later.Clear();
			pressed.Clear();
			var go = new GameObject("VendorRunner");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<VendorRunner>();
			Restarted?.Invoke();
		}

		/// <summary>Runs the action on a later frame than the current one.</summary>
		internal static void Later(Action action)
		{
			Ensure();
			later.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		internal static bool IsPressed(string button) => pressed.TryGetValue(button, out var frame) && frame < Time.frameCount;

		void Update()
		{
			var due = later.FindAll(x => x.Key < Time.frameCount);
			later.RemoveAll(x => x.Key < Time.frameCount);
			foreach (var item in due) item.Value();
		}

		void LateUpdate() => pressed.Clear();
	}
}
