/*
 * Fetches the list of tickets, optionally capped by Limit, and parses the reply into a tickets
 * model. The Mockup environment reads Tickets.json instead.
 */
namespace Evtelio.Services.Requests {
	using global::Services.Models;
	using global::Services.Requests;
	using global::Services.Response;
	using global::Services.VO;

	public class TicketsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<TicketsVO>>, GenericHydrateModel<TicketsVO>> {
		private const string LimitQueryParameter = "limit";

		public TicketsGetRequest(TargetEnvironment target = TargetEnvironment.Live) {
			Environment = target;
			Limit = null;
		}

		/// <summary>
		/// Null means no cap, and the limit parameter is then left out of the query entirely.
		/// </summary>
		public int? Limit { get; set; }

		public override string RequestId {
			get { return "tickets"; }
		}

		#region implemented abstract members of GetRequest

		protected override BaseRequest<HydrateResponse<GenericHydrateModel<TicketsVO>>>.MockupDataDescription MockupData {
			get {
				return new MockupDataDescription("MockupData", "Tickets.json",
				                                 MockupDataDescription.DataOrigin.ResourcesPath);
			}
		}

		protected override bool AllowMockup {
			get {
				return Environment == TargetEnvironment.Mockup;
			}
		}

		protected override HydrateResponse<GenericHydrateModel<TicketsVO>> CreateResponseObject ()
		{
			return new HydrateResponse<GenericHydrateModel<TicketsVO>>(RequestId);
		}

		#endregion
		#region implemented abstract members of RESTRequest

		/// <summary>
		/// Only a set Limit adds a parameter, so Limit 5 gives limit=5 and null adds nothing. No
		/// range is checked, so 0 or a negative number is sent as written.
		/// </summary>
		protected override void SetupQueryParameters() {
			base.SetupQueryParameters();
			if (Limit.HasValue) {
				AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
			}
		}

		#endregion
	}
}
