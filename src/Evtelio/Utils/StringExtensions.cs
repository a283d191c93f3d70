using System.Text;

namespace Evtelio.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// Turns the escapes used in the localisation files (\n, \t, \\) into their characters.
		/// Unknown escapes are kept as written.
		/// </summary>
		public static string SetSpecialChars(this string text)
		{
			if (string.IsNullOrEmpty(text) || text.IndexOf('\\') < 0)
			{
				return text;
			}

			var result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					char next = text[i + 1];
					if (next == 'n') { result.Append('\n'); i++; continue; }
					if (next == 't') { result.Append('\t'); i++; continue; }
					if (next == '\\') { result.Append('\\'); i++; continue; }
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}
}
