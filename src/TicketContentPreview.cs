using Evtelio.Event;

/// <summary>
/// The same handling as VideoContentPreview, on the TicketDetail screen, under the handler names
/// MenuSwitcher subscribes there.
/// </summary>
public class TicketContentPreview : VideoContentPreview {

	public void VideoEnded(object sender, VideoEndedEventArgs args){
		OnVideoEnded(sender, args);
	}

	public void VideoError(object sender, VideoErrorEventArgs args){
		OnVideoError(sender, args);
	}
}
