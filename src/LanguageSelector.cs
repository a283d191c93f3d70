using UnityEngine;

/// <summary>
/// Language buttons of the first-start screen. The choice is saved through LocalizationSupport;
/// MenuSwitcher opens MainMenue instead of FreeToUse once one was made.
/// </summary>
public class LanguageSelector : MonoBehaviour
{
	public bool LanguageWasSet
	{
		get { return LocalizationSupport.LanguageWasSet; }
	}

	public void SetEnglish()
	{
		SetLanguage(SystemLanguage.English);
	}

	public void SetGerman()
	{
		SetLanguage(SystemLanguage.German);
	}

	/// <summary>
	/// Saves the language; the scene restarts in it on the main menu.
	/// </summary>
	public void SetLanguage(SystemLanguage language)
	{
		LocalizationSupport.CurrentLanguage = language;
		Debug.Log("Language set to " + LocalizationSupport.CurrentLanguage);

		if (MenuSwitcher.Instance != null && MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.FreeToUse)
		{
			MenuSwitcher.Instance.SoftRestart();
		}
	}
}
