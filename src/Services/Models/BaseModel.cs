/*
 * Base model whose IsValid and IsEmpty both report false until overridden.
 */
namespace Services.Models {
	public class BaseModel {
		public BaseModel () {
		}

		public virtual bool IsValid () {
			return false;
		}

		public virtual bool IsEmpty () {
			return false;
		}
	}
}
