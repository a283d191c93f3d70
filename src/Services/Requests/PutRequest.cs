namespace Services.Requests {
	using UnityEngine;
	using Response;

	public abstract class PutRequest<TResponse> : BaseRequest<TResponse> where TResponse : BaseResponse
	{
		protected PutRequest()
		{

		}

		public override RequestMethod RequestType
		{
			get { return RequestMethod.Put; }
		}

		protected override void SetupHeaders()
		{
			AddCustomHeader("X-HTTP-Method-Override", "PUT");
		}

		/// <summary>
		/// The body plus the headers, so the override header set above goes with it.
		/// </summary>
		protected override WWW CreateWww()
		{
			//http://docs.unity3d.com/ScriptReference/WWW.html
			var data = CreateBinaryData();
			return new WWW(Url, data, Headers);
		}

		protected abstract byte[] CreateBinaryData();
	}
}
