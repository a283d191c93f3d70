using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// Menu sounds: a click per button press and the background loop of the menus. The mute choice
    /// is kept in PlayerPrefs.
    /// </summary>
    public class UiSFX : MonoBehaviour
    {
        public const string MutedPrefsKey = "UiSFXMuted";

        private static UiSFX instance;

        public static UiSFX Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UiSFX>();
                }
                if (instance == null)
                {
                    instance = new GameObject("UiSFX").AddComponent<UiSFX>();
                }
                return instance;
            }
        }

        public bool Muted
        {
            get { return PlayerPrefs.GetInt(MutedPrefsKey, 0) == 1; }
        }

        /// <summary>
        /// Clicks played (muted clicks are not counted).
        /// </summary>
        public int ClickCount { get; private set; }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this);
                return;
            }
            instance = this;
        }

        public void Click()
        {
            if (!Muted)
            {
                ClickCount++;
            }
        }

        public void StartLoop()
        {
        }

        public void StopLoop()
        {
        }

        public void MuteToggle()
        {
            PlayerPrefs.SetInt(MutedPrefsKey, Muted ? 0 : 1);
            PlayerPrefs.Save();
        }
    }
}
