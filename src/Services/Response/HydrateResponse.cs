/*
 * Extends the base response by parsing the body into a TModel. The model is created and hydrated
 * with the text and RequestId only after the base handler succeeds, and the result returned is
 * whether hydration succeeded.
 */
namespace Services.Response {
	using UnityEngine;
	using Services.Models;

	public class HydrateResponse<TModel> : BaseResponse where TModel : HydrateModel, new() {
		public HydrateResponse(string id)
			: base(id) {
			Model = null;
		}

		public TModel Model { get; private set; }

		public override bool HandleResponse(WWW www) {
			if (base.HandleResponse(www)) {
				Model = new TModel();
				if (Model != null) {
					return Model.Hydrate(www.text, RequestId);
				}
			}
			return false;
		}

		public override bool HandleMockup(string fileText, string error) {
			if (base.HandleMockup(fileText, error)) {
				Model = new TModel();
				if (Model != null) {
					return Model.Hydrate(fileText, RequestId);
				}
			}
			return false;
		}
	}
}
