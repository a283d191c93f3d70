using UnityEngine;

/// <summary>
/// Locks the screen to landscape for the headset modes and 2D video, or lets it follow the device.
/// </summary>
public class ScreenRotationToggle : MonoBehaviour {

	public void LockRotation(){
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.orientation = ScreenOrientation.Landscape;
	}

	public void OpenRotation(){
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
