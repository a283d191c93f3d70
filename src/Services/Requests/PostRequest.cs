/*
 * Base for POST calls. Subclasses supply a form through CreateForm, and its encoded data is sent
 * as the body together with the request headers.
 */
namespace Services.Requests {
	using UnityEngine;
	using Response;

	public abstract class PostRequest<TResponse> : BaseRequest<TResponse> where TResponse : BaseResponse
	{
		protected PostRequest()
		{

		}

		public override RequestMethod RequestType
		{
			get { return RequestMethod.Post; }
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
