/*
 * Fills Response by deserialising JSON text. The model is valid exactly when Response is non-null,
 * and Hydrate returns the deserialiser's success flag.
 */
using Evtelio.Utils;
namespace Services.Models {
	public class GenericHydrateModel<T> : HydrateModel {

		public T Response;

		public GenericHydrateModel () : base () {
		
		}

		public override bool IsValid () {
			return Response != null;
		}

		public override bool IsEmpty () {
			return Response == null;
		}

		public override bool Hydrate (string text, string requestId) {
			return JSONSerialization.FromJson(ref text, out Response);
		}
	}
}
