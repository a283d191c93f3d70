/*
 * Fetches the coaster collection as a GET to the "coasters" path, with the Coasters.json resource
 * as the mock answer when Environment is Mockup. An optional Limit is added to the query only when
 * it has a value; otherwise only the apikey is sent. No validation is overridden, so every request
 * passes Validate.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class CoastersGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<CoastersVO>>, GenericHydrateModel<CoastersVO>>
    {
        const string LimitQueryParameter = "limit";

        public CoastersGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// Left unset by the constructor, so it starts as null and no limit is sent.
        /// </summary>
        public int? Limit { get; set; }

        public override string RequestId
        {
            get { return "coasters"; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Coasters.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool AllowMockup
        {
            // Mock loading is enabled only for the Mockup environment.
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override HydrateResponse<GenericHydrateModel<CoastersVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<CoastersVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            // Any non-null value is sent, 0 included; Limit = 5 yields "limit=5".
            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }
        }
    }
}
