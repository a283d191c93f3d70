/*
 * Base for Evtelio DELETE requests, sent with a form body from the subclass's CreateForm and an
 * X-HTTP-Method-Override header naming DELETE.
 */
using UnityEngine;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioDeleteRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse, TModel>
        where TResponse : HydrateResponse<TModel>
        where TModel : HydrateModel, new()
    {
        protected abstract WWWForm CreateForm();

        public override RequestMethod RequestType
        {
            get { return RequestMethod.Delete; }
        }

        /// <summary>
        /// Replaces the base header setup, so the override header is the only header this class
        /// adds.
        /// </summary>
        protected override void SetupHeaders()
        {
            AddCustomHeader("X-HTTP-Method-Override", "DELETE");
        }

        protected override WWW CreateWww()
        {
            WWWForm form = CreateForm();

            // Unity's WWW sends a POST whenever body data is given, so the override header carries
            // the DELETE verb.
            return new WWW(Url, form.data, Headers);
        }
    }
}
