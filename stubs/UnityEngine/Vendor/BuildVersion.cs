// Stand-in for the Unity Build System (UBS) plugin: the build version read from the Resources file "BuildVersion".
using System.Text.Json;
using UnityEngine;

namespace UBS
{
	public class BuildVersion
	{
		public int major;
		public int minor;
		public int build;

		public static BuildVersion Load()
		{
			var asset = Resources.Load<TextAsset>("BuildVersion");
			if (asset == null) { Debug.LogError("BuildVersion: Resources/BuildVersion not found"); return new BuildVersion(); }
			return JsonSerializer.Deserialize<BuildVersion>(asset.text, new JsonSerializerOptions { IncludeFields = true });
		}
	}
}
