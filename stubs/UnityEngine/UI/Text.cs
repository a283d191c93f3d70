// Stand-in for the Unity engine: Text (UnityEngine.UI) and TextGenerator, TextGenerationSettings, UILineInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public int fontSize;
		public Vector2 generationExtents;
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	/// <summary>
	/// Lays text out with a fixed glyph width (fontSize * 0.5) and line height (fontSize * 1.2): words wrap at
	/// generationExtents.x, and only the lines that fit in generationExtents.y are generated.
	/// </summary>
	public class TextGenerator
	{
		readonly List<UILineInfo> lineList = new List<UILineInfo>();

		public int lineCount => lineList.Count;
		public UILineInfo[] GetLinesArray() => lineList.ToArray();

		public void Invalidate() { lineList.Clear(); }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			lineList.Clear();
			str = str ?? string.Empty;
			int fontSize = settings.fontSize > 0 ? settings.fontSize : 14;
			float lineHeight = fontSize * 1.2f;
			int maxChars = Math.Max(1, (int)Math.Floor(settings.generationExtents.x / (fontSize * 0.5f) + 1e-4));
			int maxLines = (int)Math.Floor(settings.generationExtents.y / lineHeight + 1e-4);
			var starts = new List<int> { 0 };
			int lineStart = 0, column = 0, wordStart = -1;
			for (int i = 0; i < str.Length; i++)
			{
				char c = str[i];
				if (c == '\n')
				{
					starts.Add(lineStart = i + 1);
					column = 0;
					wordStart = -1;
					continue;
				}
				if (char.IsWhiteSpace(c))
				{
					// Spaces may run past the edge; the next word starts after them.
					column++;
					wordStart = i + 1;
					continue;
				}
				if (column >= maxChars)
				{
					int start = wordStart > lineStart ? wordStart : i;
					starts.Add(lineStart = start);
					column = i - start;
					wordStart = -1;
				}
				column++;
			}
			for (int l = 0; l < starts.Count && l < maxLines; l++)
				lineList.Add(new UILineInfo { startCharIdx = starts[l] });
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string content = string.Empty;
		TextGenerator generator;

		public virtual string text { get { return content; } set { content = value ?? string.Empty; } }
		public int fontSize { get; set; } = 14;
		public TextGenerator cachedTextGenerator => generator ?? (generator = new TextGenerator());

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = fontSize, generationExtents = extents };
		}

		protected override void OnDisable()
		{
			cachedTextGenerator.Invalidate();
			base.OnDisable();
		}
	}
}
