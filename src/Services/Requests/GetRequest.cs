/*
 * Base for GET calls. The request is built from the URL alone, so neither a body nor the custom
 * headers go with it.
 */
namespace Services.Requests {
	using UnityEngine;
	using Response;

	public abstract class GetRequest<TResponse> : BaseRequest<TResponse> where TResponse : BaseResponse
	{
		protected GetRequest()
		{

		}

		public override RequestMethod RequestType
		{
			get { return RequestMethod.Get; }
		}

		protected override WWW CreateWww()
		{
			//http://docs.unity3d.com/ScriptReference/WWW.html
			return new WWW(Url);
		}
	}
}
