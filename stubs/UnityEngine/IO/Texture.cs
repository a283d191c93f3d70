// Stand-in for the Unity engine: Texture, Texture2D (RGBA pixels, StbImageSharp/StbImageWriteSharp codecs) and Sprite.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		byte[] pixels;

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			pixels = new byte[width * height * 4];
		}

		/// <summary>Decodes PNG/JPEG data; the texture takes the image's size. False when the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			try
			{
				var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				w = image.Width;
				h = image.Height;
				pixels = image.Data;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WritePng(pixels, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite();
		}
	}
}
