using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised strings from Resources/Localization/&lt;Language&gt; ("key=value" lines, '#' starts a
/// comment). A key missing in the current language falls back to English, then to the key itself.
/// </summary>
public static class LocalizationSupport
{
	public const string LanguagePrefsKey = "SelectedLanguage";
	public static readonly SystemLanguage[] SupportedLanguages = { SystemLanguage.English, SystemLanguage.German };

	private static readonly Dictionary<SystemLanguage, Dictionary<string, string>> tables = new Dictionary<SystemLanguage, Dictionary<string, string>>();

	/// <summary>
	/// True once the user chose a language.
	/// </summary>
	public static bool LanguageWasSet
	{
		get { return PlayerPrefs.HasKey(LanguagePrefsKey); }
	}

	/// <summary>
	/// The saved choice, else the system language when supported, else English. Setting it saves
	/// the choice.
	/// </summary>
	public static SystemLanguage CurrentLanguage
	{
		get
		{
			SystemLanguage saved;
			if (LanguageWasSet && Enum.TryParse(PlayerPrefs.GetString(LanguagePrefsKey), out saved) && IsSupported(saved))
			{
				return saved;
			}
			return IsSupported(Application.systemLanguage) ? Application.systemLanguage : SystemLanguage.English;
		}
		set
		{
			PlayerPrefs.SetString(LanguagePrefsKey, (IsSupported(value) ? value : SystemLanguage.English).ToString());
			PlayerPrefs.Save();
		}
	}

	public static bool IsSupported(SystemLanguage language)
	{
		return Array.IndexOf(SupportedLanguages, language) >= 0;
	}

	public static string GetString(string key)
	{
		string value;
		if (GetTable(CurrentLanguage).TryGetValue(key, out value) || GetTable(SystemLanguage.English).TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	private static Dictionary<string, string> GetTable(SystemLanguage language)
	{
		Dictionary<string, string> table;
		if (tables.TryGetValue(language, out table))
		{
			return table;
		}

		table = new Dictionary<string, string>();
		var asset = Resources.Load<TextAsset>("Localization/" + language);
		if (asset == null)
		{
			Debug.LogWarning("No localisation strings for " + language);
		}
		else
		{
			foreach (var rawLine in asset.text.Split('\n'))
			{
				var line = rawLine.TrimEnd('\r');
				int separator = line.IndexOf('=');
				if (separator <= 0 || line.StartsWith("#"))
				{
					continue;
				}
				table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
			}
		}
		tables[language] = table;
		return table;
	}
}
