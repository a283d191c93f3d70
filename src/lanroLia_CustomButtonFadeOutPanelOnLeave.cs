/*
 * Fades out the linked panel when the crosshair leaves this button, unless fading is disallowed or
 * the crosshair was over the button in the current frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_CustomButtonFadeOutPanelOnLeave : lanroLia_iCustomButtonEvents {

	public lanroLia_PanelControlLite panelControlLiteToFadeOut;
	private float timeUntilFadeOut;
	public bool allowFadeOut = true;
	public bool currentlyOverButton = false;

	public lanroLia_VRClickManager vrClickManager;

	public override void OnCrosshairFadeIn(){
	}

	/// <summary>
	/// Cleared every frame after OnCrosshairStay may set it, so the flag holds only for the frame
	/// it was set in.
	/// </summary>
	void LateUpdate(){
		currentlyOverButton = false;
	}

	public override void OnCrosshairFadeOut (){
		fadeOutButtonOnlyIfNotHoverAndAllowed ();
	}


	void fadeOutOverTime(){
		
	}

	public override void OnRaycastStay(){

	}

	public override void OnCrosshairStay(){
		currentlyOverButton = true;
	}

	public void fadeOutButtonOnlyIfNotHoverAndAllowed(){
		if (currentlyOverButton == false && allowFadeOut == true) {

			panelControlLiteToFadeOut.fadeOut ();
		}
	}

}
