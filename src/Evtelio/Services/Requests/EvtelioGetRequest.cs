/*
 * Base for Evtelio GET requests: the request type is Get, and the WWW is built from Url alone.
 */
using UnityEngine;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioGetRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse, TModel>
        where TResponse : HydrateResponse<TModel>
        where TModel : HydrateModel, new()
    {
        public override RequestMethod RequestType
        {
            get { return RequestMethod.Get; }
        }

        protected override WWW CreateWww()
        {
            // Only the URL is passed, so entries in Headers, including the X-HTTP-Method-Override
            // added by the default SetupHeaders, are not sent.
            return new WWW(Url);
        }
    }
}
