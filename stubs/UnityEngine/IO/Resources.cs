// Stand-in for the Unity engine: Resources (files under <AppContext.BaseDirectory>/Resources) and TextAsset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] content;

		internal TextAsset(byte[] content) { this.content = content; }

		public string text => WWW.DecodeText(content);
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>The first file named &lt;path&gt;.&lt;ext&gt; whose asset (Texture2D for images, else TextAsset) fits systemTypeInstance.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f))
			{
				bool image = imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
				if (Path.GetExtension(file) == ".meta" || !systemTypeInstance.IsAssignableFrom(image ? typeof(Texture2D) : typeof(TextAsset)))
					continue;
				byte[] content = File.ReadAllBytes(file);
				Object asset;
				if (image)
				{
					var texture = new Texture2D(2, 2);
					texture.LoadImage(content);
					asset = texture;
				}
				else
					asset = new TextAsset(content);
				asset.name = name;
				return asset;
			}
			return null;
		}

		/// <summary>
		/// Runs a blocking garbage collection and returns a fresh AsyncOperation; Unity unloads
		/// assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			GC.Collect();
			return new AsyncOperation();
		}
	}
}
