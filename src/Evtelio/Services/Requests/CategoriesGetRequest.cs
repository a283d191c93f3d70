/*
 * Fetches the category list as a GET to the "categories" path, with the result read into a list of
 * CategoryVO. In the Mockup environment the answer comes from the Categories.json resource instead
 * of the network. An optional Limit is sent as a query parameter next to the apikey.
 */
using System;
using System.Collections.Generic;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class CategoriesGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<List<CategoryVO>>>, GenericHydrateModel<List<CategoryVO>>>
    {
        const string LimitQueryParameter = "limit";

        public CategoriesGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            // Null means no limit parameter is added.
            Limit = null;
        }

        public int? Limit { get; set; }

        public override string RequestId
        {
            get { return "categories"; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Categories.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool AllowMockup
        {
            // Mock data is used only when Environment is Mockup; no network request is made in
            // that case.
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override HydrateResponse<GenericHydrateModel<List<CategoryVO>>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<List<CategoryVO>>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            // Only null is skipped; any set value, including 0 or a negative number, is sent. For
            // example, Limit = 20 adds "limit=20" after the apikey.
            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }
        }
    }
}
