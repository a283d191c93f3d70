// Stand-in for the Google VR SDK for Unity 1.x: GvrViewer, GvrController, GvrPointerInputModule, GvrPermissionsRequester.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class GvrViewer : MonoBehaviour
{
	static GvrViewer instance;

	public static GvrViewer Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<GvrViewer>();
			return instance;
		}
	}

	public bool VRModeEnabled { get; set; } = true;

	void Awake()
	{
		if (instance == null) instance = this;
	}
}

public class GvrController : MonoBehaviour
{
	public static bool AppButtonUp => VendorRunner.IsPressed("Gvr.App");

	public static bool ClickButtonUp => VendorRunner.IsPressed("Gvr.Click");
}

/// <summary>Daydream pointer module: a controller click submits the selected object.</summary>
public class GvrPointerInputModule : BaseInputModule
{
	public override void Process()
	{
		var selected = eventSystem.currentSelectedGameObject;
		if (GvrController.ClickButtonUp && selected != null)
			ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
	}
}

public class GvrPermissionsRequester
{
	/// <summary>What the device's user answers when asked for a permission (missing = denied).</summary>
	public static readonly Dictionary<string, bool> DeviceAnswers = new Dictionary<string, bool>();

	static GvrPermissionsRequester instance;
	readonly HashSet<string> granted = new HashSet<string>();

	public static GvrPermissionsRequester Instance => instance ?? (instance = new GvrPermissionsRequester());

	public bool IsPermissionGranted(string permission) => granted.Contains(permission);

	/// <summary>Asks the user; the answers come back on a later frame.</summary>
	public void RequestPermissions(string[] permissionArray, Action<PermissionStatus[]> callback)
	{
		VendorRunner.Later(() =>
		{
			var result = permissionArray.Select(p => new PermissionStatus(p, granted.Contains(p) || DeviceAnswers.TryGetValue(p, out var yes) && yes)).ToArray();
			foreach (var status in result.Where(s => s.Granted)) granted.Add(status.Name);
			callback(result);
		});
	}

	public class PermissionStatus
	{
		public PermissionStatus(string name, bool granted) { Name = name; Granted = granted; }

		public string Name { get; private set; }

		public bool Granted { get; private set; }
	}
}
