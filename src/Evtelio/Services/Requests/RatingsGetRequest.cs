/*
 * Fetches a list of ratings and parses the reply into a ratings model. Limit can cap the list and
 * UserId can narrow it to one user. Both filters start out null, so a fresh request asks with no
 * filters, and in the Mockup environment Ratings.json is read instead.
 */
namespace Evtelio.Services.Requests {
	using global::Services.Models;
	using global::Services.Requests;
	using global::Services.Response;
	using global::Services.VO;

	public class RatingsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<RatingsVO>>, GenericHydrateModel<RatingsVO>> {
		private const string LimitQueryParameter = "limit";
		private const string UserIdQueryParameter = "userIdentifier";

		public RatingsGetRequest(TargetEnvironment target = TargetEnvironment.Live) {
			Environment = target;
			Limit = null;
			UserId = null;
		}

		public int? Limit { get; set; }
		public string UserId { get; set; }

		public override string RequestId {
			get { return "ratings"; }
		}

		public override string Language {
			get { return string.Empty; }
		}

		#region implemented abstract members of GetRequest

		protected override BaseRequest<HydrateResponse<GenericHydrateModel<RatingsVO>>>.MockupDataDescription MockupData {
			get {
				return new MockupDataDescription("MockupData", "Ratings.json",
				                                 MockupDataDescription.DataOrigin.ResourcesPath);
			}
		}

		protected override bool AllowMockup {
			get {
				return Environment == TargetEnvironment.Mockup;
			}
		}

		protected override HydrateResponse<GenericHydrateModel<RatingsVO>> CreateResponseObject ()
		{
			return new HydrateResponse<GenericHydrateModel<RatingsVO>>(RequestId);
		}

		#endregion
		#region implemented abstract members of RESTRequest

		/// <summary>
		/// Each filter is added only when it is set: Limit 10 with UserId null gives just limit=10,
		/// and an empty UserId is dropped the same as null. Limit is sent as given, so zero or
		/// negative values go out unchanged.
		/// </summary>
		protected override void SetupQueryParameters() {
			base.SetupQueryParameters();
			if (Limit.HasValue) {
				AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
			}

			if (!string.IsNullOrEmpty(UserId)) {
				AddQueryParameter(UserIdQueryParameter, UserId);
			}
		}

		#endregion
	}
}
