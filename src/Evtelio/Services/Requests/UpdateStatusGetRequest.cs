/*
 * Asks for the update status, a request with no parameters of its own, and parses the reply into
 * an update status model. When the environment is Mockup, UpdateStatus.json is read instead.
 */
namespace Evtelio.Services.Requests {
	using global::Services.Models;
	using global::Services.Requests;
	using global::Services.Response;
	using global::Services.VO;

	public class UpdateStatusGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<UpdateStatusVO>>, GenericHydrateModel<UpdateStatusVO>> {
		public UpdateStatusGetRequest(TargetEnvironment target = TargetEnvironment.Live) {
			Environment = target;
		}

		public override string RequestId {
			get { return "update_status"; }
		}

		#region implemented abstract members of GetRequest
		
		protected override BaseRequest<HydrateResponse<GenericHydrateModel<UpdateStatusVO>>>.MockupDataDescription MockupData {
			get {
				return new MockupDataDescription("MockupData", "UpdateStatus.json",
				                                 MockupDataDescription.DataOrigin.ResourcesPath);
			}
		}
		
		protected override bool AllowMockup {
			get {
				return Environment == TargetEnvironment.Mockup;
			}
		}

		/// <summary>
		/// There is no input to check, so this request never fails validation.
		/// </summary>
		protected override bool Validate()
		{
			return true;
		}

		public override string Language {
			get { return string.Empty; }
		}

		#endregion
		#region implemented abstract members of RESTRequest
		
		protected override HydrateResponse<GenericHydrateModel<UpdateStatusVO>> CreateResponseObject ()
		{
			return new HydrateResponse<GenericHydrateModel<UpdateStatusVO>>(RequestId);
		}
		
		#endregion
		#region implemented abstract members of RESTRequest
		
		/// <summary>
		/// Adds nothing beyond the base parameters, so the request is described entirely by its
		/// RequestId and the base query.
		/// </summary>
		protected override void SetupQueryParameters() {
			base.SetupQueryParameters();
		}
		
		#endregion
	}
}
