/*
 * Plays menu audio from a single scene instance. Click and the menu loop each use their own
 * AudioSource, and both first check the mute flag. Muted reads PlayerPrefs on every call rather
 * than caching it, so MuteToggle and the play methods always agree on the stored value.
 */
using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// Menu sounds: a click per button press and the background loop of the menus, each played by
    /// an AudioSource of the scene. The mute choice is kept in PlayerPrefs.
    /// </summary>
    public class UiSFX : MonoBehaviour
    {
        public const string MutedPrefsKey = "UiSFXMuted";

        [SerializeField]
        private AudioSource clickSource;

        [SerializeField]
        private AudioSource loopSource;

        private static UiSFX instance;

        /// <summary>
        /// Falls back to a scene search when read before any Awake has run, and gives null if the
        /// scene has no UiSFX.
        /// </summary>
        public static UiSFX Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UiSFX>();
                }
                return instance;
            }
        }

        public bool Muted
        {
            get { return PlayerPrefs.GetInt(MutedPrefsKey, 0) == 1; }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                // Destroy(this) removes only this duplicate component, not its game object or
                // AudioSources.
                Destroy(this);
                return;
            }
            instance = this;
        }

        private void Start()
        {
            StartLoop();
        }

        public void Click()
        {
            if (!Muted)
            {
                clickSource.Play();
            }
        }

        public void StartLoop()
        {
            // Play restarts a source that is already playing, so without the isPlaying check a
            // second call, such as an unmute after Start, would jump the loop back to its
            // beginning.
            if (!Muted && !loopSource.isPlaying)
            {
                loopSource.Play();
            }
        }

        public void StopLoop()
        {
            loopSource.Stop();
        }

        public void MuteToggle()
        {
            // Stores the inverse of the current flag: a stored 0 becomes 1, which means muted.
            // Muted is then read again, so the loop follows the new value.
            PlayerPrefs.SetInt(MutedPrefsKey, Muted ? 0 : 1);
            PlayerPrefs.Save();
            if (Muted)
            {
                StopLoop();
            }
            else
            {
                StartLoop();
            }
        }
    }
}
