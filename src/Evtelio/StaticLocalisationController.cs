using Evtelio;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio
{
	/// <summary>
	/// StaticLocalisationController is for mapping keys from LocalizationSupport component to text component of UI prefab.
	/// </summary>
	public class StaticLocalisationController : MonoBehaviour
	{
		/// <summary>
		/// Keys of the mapping table.
		/// </summary>
		[Tooltip("Keys of the mapping table.")]
		[SerializeField]
		private string[] keys;

		/// <summary>
		/// Target text components of the mapping table.
		/// </summary>
		[Tooltip("Keys of the mapping table.")]
		[SerializeField]
		private Text[] textComponents;

		/// <summary>
		/// After the UI initial setting, maps the translations to target text components.
		/// </summary>
		private void Start()
		{
			// Keys and texts pair by index, so unequal lengths abort all translation.
			if (keys.Length != textComponents.Length)
			{
				Debug.LogError("Can't set translations. The length of key list not maps the given text components.");
				return;
			}


			for (int i = 0; i < keys.Length; i++)
			{
				// Assumes no entry of textComponents is null.
				textComponents[i].text = LocalizationSupport.GetString(keys[i]).SetSpecialChars();
			}
		}
	}
}
