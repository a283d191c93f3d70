/*
 * Base for delete calls. Subclasses supply a form, which is sent as a body together with the
 * headers, while an override header names DELETE as the method.
 */
namespace Services.Requests {
	using UnityEngine;
	using Response;

	public abstract class DeleteRequest<TResponse> : BaseRequest<TResponse> where TResponse : BaseResponse
	{
		protected DeleteRequest()
		{

		}

		public override RequestMethod RequestType
		{
			get { return RequestMethod.Delete; }
		}

		protected override void SetupHeaders()
		{
			AddCustomHeader("X-HTTP-Method-Override", "DELETE");
		}

		protected override WWW CreateWww()
		{
			//http://docs.unity3d.com/ScriptReference/WWW.html
			var form = CreateForm();
			return new WWW(Url, form.data, Headers);
		}

		protected abstract WWWForm CreateForm();
	}
}
