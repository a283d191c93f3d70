/*
 * Fetches one ticket by Id and parses the reply into a ticket model, or reads Ticket_full.json
 * when the environment is Mockup.
 */
namespace Evtelio.Services.Requests {
	using global::Services.Models;
	using global::Services.Requests;
	using global::Services.Response;
	using global::Services.VO;

	public class TicketGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<TicketVO>>, GenericHydrateModel<TicketVO>> {
		private const string IdQueryParameter = "id";
		private readonly bool forcedMockup;

		public TicketGetRequest(TargetEnvironment target = TargetEnvironment.Live) {
			Environment = target;
		}

		public int Id { get; set; }

		public override string RequestId {
			get { return "ticket"; }
		}

		#region implemented abstract members of GetRequest

		protected override BaseRequest<HydrateResponse<GenericHydrateModel<TicketVO>>>.MockupDataDescription MockupData {
			get {
				return new MockupDataDescription("MockupData", "Ticket_full.json",
				                                 MockupDataDescription.DataOrigin.ResourcesPath);
			}
		}

		/// <summary>
		/// Only a negative Id is refused. The default of 0 passes, so a request whose Id was never
		/// set still goes out asking for id 0.
		/// </summary>
		protected override bool Validate()
		{
			if (Id < 0)
			{
				return false;
			}

			return true;
		}

		protected override bool AllowMockup {
			get {
				return Environment == TargetEnvironment.Mockup;
			}
		}

		protected override HydrateResponse<GenericHydrateModel<TicketVO>> CreateResponseObject ()
		{
			return new HydrateResponse<GenericHydrateModel<TicketVO>>(RequestId);
		}

		#endregion
		#region implemented abstract members of RESTRequest

		/// <summary>
		/// The id parameter is added unconditionally as the decimal form of Id, so Id 42 gives
		/// id=42.
		/// </summary>
		protected override void SetupQueryParameters() {
			base.SetupQueryParameters();
			AddQueryParameter(IdQueryParameter, Id.ToString());
		}

		#endregion
	}
}
