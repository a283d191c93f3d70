using Evtelio.Event;
using UnityEngine;

/// <summary>
/// Sits on the TicketDetail screen and handles the end and the error of a video started there:
/// it switches back from the player to TicketDetail, and on an error then shows the error popup.
/// </summary>
public class TicketContentPreview : MonoBehaviour {

	public void VideoEnded(object sender, VideoEndedEventArgs args){
		if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.VideoPlayer) {
			MenuSwitcher.Instance.SwitchViewBack ();
		}
	}

	/// <summary>The popup waits until the detail screen is current again, as it dims that screen.</summary>
	public void VideoError(object sender, VideoErrorEventArgs args){
		if (MenuSwitcher.Instance.CurrentScreen == MenuSwitcher.Screen.VideoPlayer) {
			MenuSwitcher.Instance.SwitchViewBack (showErrorPopup);
		} else {
			showErrorPopup ();
		}
	}

	void showErrorPopup(){
		MenuSwitcher.Instance.ShowOKPopupDialog (string.Empty, LocalizationSupport.GetString ("downloadFailedDesc"), null);
	}
}
