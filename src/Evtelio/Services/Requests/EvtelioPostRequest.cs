/*
 * Base for Evtelio POST requests, sent as a form-urlencoded body that the subclass builds in
 * CreateForm.
 */
using System;

using UnityEngine;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioPostRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse, TModel>
        where TResponse : HydrateResponse<TModel>
        where TModel : HydrateModel, new()
    {
        protected abstract WWWForm CreateForm();

        public override RequestMethod RequestType
        {
            get { return RequestMethod.Post; }
        }

        protected override void SetupHeaders()
        {
            // Replaces the default setup, so POST requests send Content-Type but no
            // X-HTTP-Method-Override header.
            AddCustomHeader("Content-Type", "application/x-www-form-urlencoded");
        }

        protected override WWW CreateWww()
        {
            WWWForm form = CreateForm();

            // The encoded bytes of the form are sent as the body, together with the headers
            // collected in Headers.
            return new WWW(Url, form.data, Headers);
        }
    }
}
