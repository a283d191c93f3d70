/*
 * Holds the outcome of one request: the status code, the error kind and message, and the body as
 * both text and bytes. It starts as an empty non-error result and is then filled by
 * ValidationFailed, HandleResponse or HandleMockup; subclasses can override the last two.
 */
namespace Services.Response {
	using UnityEngine;
	using Services.Utils;

	public class BaseResponse {
		public BaseResponse (string requestId) {
			RequestId = requestId;

			ErrorType = ServiceError.None;
			InternalErrorMessage = string.Empty;
			// -1 marks that no status code has been received.
			ResponseStatus = -1;
			Text = string.Empty;
			BinaryData = null;
		}

		public string RequestId { get; private set; }
		public long ResponseStatus { get; private set; }
		public ServiceError ErrorType { get; set; }
		public string InternalErrorMessage { get; private set; }
		public string Text { get; private set; }
		public byte[] BinaryData { get; private set; }

		public void ValidationFailed() {
			ResponseStatus = -1;
			InternalErrorMessage = "Request did not pass internal validation. Maybe some parameters are missing or incorrect?";
			ErrorType = ServiceError.ValidationError;
			Text = null;
			BinaryData = null;
		}

		public virtual bool HandleResponse(WWW www) {
			if (www == null) {
				ResponseStatus = -1;
				InternalErrorMessage = "WWW class is null (BaseResponse:CreateRequestResponse)";
				ErrorType = ServiceError.StatusUnknown;
				Text = null;
				BinaryData = null;
				return false;
			}

			ResponseStatus = ResponseCodeParser.GetResponseCode(www);
			InternalErrorMessage = www.error;
			ErrorType = www.error != null ? ServiceError.Fail : ServiceError.None;
			Text = www.text;
			BinaryData = www.bytes;

			return www.error == null;
		}

		public virtual bool HandleMockup(string fileText, string error) {
			// Mockups always report 200, even when error is set. A null or empty error means
			// success.
			ResponseStatus = 200;
			InternalErrorMessage = error;
			ErrorType = string.IsNullOrEmpty(error) ? ServiceError.None : ServiceError.MockupError;
			Text = fileText;

			return string.IsNullOrEmpty(error);
		}
	}
}
