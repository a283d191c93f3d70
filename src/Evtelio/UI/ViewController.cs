using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// Base of every menu screen: receives the taps on its items
    /// and goes back through the navigation stack on the back button.
    /// </summary>
    public class ViewController : MonoBehaviour, IVRBackButtonInteraction
    {
        /// <summary>
        /// Runs whenever the screen is shown; screens override it to subscribe to what they show.
        /// </summary>
        protected virtual void OnEnable()
        {
        }

        /// <summary>
        /// Called by lanroLia_VideoObjectClick with the tapped item's data. The base ignores it.
        /// </summary>
        public virtual void OnViewObjClick(object sender, ViewObjClickEventArgs args)
        {
        }

        public virtual void OnVRBackButtonInteractionDetected()
        {
            MenuSwitcher.Instance.SwitchViewBack();
        }
    }
}
