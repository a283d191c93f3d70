/*
 * Base for hydratable models; its default Hydrate ignores the input and returns true.
 */
using Services.Interfaces;

namespace Services.Models {
	public class HydrateModel : BaseModel, IHydrate {
		public HydrateModel () : base() {

		}

		public virtual bool Hydrate (string text, string requestId) {
			return true;
		}
	}
}
