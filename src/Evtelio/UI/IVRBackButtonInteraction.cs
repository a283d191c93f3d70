namespace Evtelio.UI
{
    /// <summary>
    /// A screen or dialog that reacts to the back button (Escape, the Android back key or the
    /// Daydream app button). MenuSwitcher.OnBackOrEscape calls it on the open dialog or screen.
    /// </summary>
    public interface IVRBackButtonInteraction
    {
        void OnVRBackButtonInteractionDetected();
    }
}
