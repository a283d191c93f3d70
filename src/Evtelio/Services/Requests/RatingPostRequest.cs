/*
 * Posts a user's rating of a video. VideoId, UserId and Value are set on the instance, Validate
 * checks them, and CreateForm puts them into a form body whose reply is parsed into a rating
 * model. In the Mockup environment the reply is read from Rating_full.json instead of the network.
 */
namespace Evtelio.Services.Requests {
	using global::Services.Models;
	using global::Services.Requests;
	using global::Services.Response;
	using global::Services.VO;

	public class RatingPostRequest : EvtelioPostRequest<HydrateResponse<GenericHydrateModel<RatingVO>>, GenericHydrateModel<RatingVO>> {
		/// <summary>
		/// Field names for the posted form, one for each property.
		/// </summary>
		private const string videoIdParameter = "videoId";
		private const string userIdentifierParamter = "userIdentifier";
		private const string valueParamter = "value";

		public RatingPostRequest(TargetEnvironment target = TargetEnvironment.Live) {
			Environment = target;
		}

		public int VideoId { get; set; }
		public string UserId { get; set; }
		public float Value { get; set; }

		public override string RequestId {
			get { return "rating"; }
		}

		public override string Language {
			get { return string.Empty; }
		}

		protected override BaseRequest<HydrateResponse<GenericHydrateModel<RatingVO>>>.MockupDataDescription MockupData {
			get {
				return new MockupDataDescription("MockupData", "Rating_full.json",
				                                 MockupDataDescription.DataOrigin.ResourcesPath);
			}
		}

		protected override bool AllowMockup {
			get {
				return Environment == TargetEnvironment.Mockup;
			}
		}

		/// <summary>
		/// Rejects a negative VideoId, a null or empty UserId, and a Value outside 0 to 1. Both
		/// bounds are inclusive, so 0 and 1.0 pass while 1.01 fails.
		/// </summary>
		protected override bool Validate ()
		{
			if (VideoId < 0) {
				return false;
			}

			if (string.IsNullOrEmpty(UserId)) {
				return false;
			}

			if (Value < 0.0f || Value > 1.0f) {
				return false;
			}

			return true;
		}
		
		protected override HydrateResponse<GenericHydrateModel<RatingVO>> CreateResponseObject ()
		{
			return new HydrateResponse<GenericHydrateModel<RatingVO>>(RequestId);
		}

		#region implemented abstract members of PostRequest

		/// <summary>
		/// Adds nothing beyond the base parameters, because the rating travels in the form body
		/// rather than the query.
		/// </summary>
		protected override void SetupQueryParameters() {
			base.SetupQueryParameters();
		}

		protected override UnityEngine.WWWForm CreateForm() {
			var form = new UnityEngine.WWWForm();
			form.AddField(videoIdParameter, VideoId.ToString());
			form.AddField(userIdentifierParamter, UserId);
			// Sent with two decimals and a point, so 0.456 goes out as "0.46" in every culture.
			form.AddField(valueParamter, Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			return form;
		}

		#endregion
	}
}
