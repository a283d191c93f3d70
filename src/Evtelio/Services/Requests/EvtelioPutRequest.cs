/*
 * Base for Evtelio PUT requests whose body is the raw bytes from CreateBinaryData, sent with an
 * X-HTTP-Method-Override header naming PUT.
 */
using UnityEngine;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioPutRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse, TModel>
        where TResponse : HydrateResponse<TModel>
        where TModel : HydrateModel, new()
    {
        protected abstract byte[] CreateBinaryData();

        public override RequestMethod RequestType
        {
            get { return RequestMethod.Put; }
        }

        protected override void SetupHeaders()
        {
            // Replaces the base header setup; no Content-Type header is added here.
            AddCustomHeader("X-HTTP-Method-Override", "PUT");
        }

        protected override WWW CreateWww()
        {
            byte[] data = CreateBinaryData();

            // Passing body data makes WWW send a POST, and the override header set in SetupHeaders
            // carries the PUT verb.
            return new WWW(Url, data, Headers);
        }
    }
}
