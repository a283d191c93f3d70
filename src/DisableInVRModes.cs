using UnityEngine;

/// <summary>
/// Hides its GameObject in the headset modes (Oculus, Cardboard, Daydream) and shows it on the
/// flat screen.
/// </summary>
public class DisableInVRModes : MonoBehaviour
{
    public void reInitVisibility()
    {
        lanroLia_CameraManager.SupportedCameraTypes mode = lanroLia_CameraManager.CurrentDeviceUSED;
        gameObject.SetActive(mode != lanroLia_CameraManager.SupportedCameraTypes.Oculus
            && mode != lanroLia_CameraManager.SupportedCameraTypes.Cardboard
            && mode != lanroLia_CameraManager.SupportedCameraTypes.Daydream);
    }
}
