/*
 * Fetches one coaster by Id as a GET to the "coaster" path, or returns the Coaster_full.json
 * resource when Environment is Mockup. Id starts at -1, which Validate rejects, so a caller has to
 * set a non-negative id before starting the request. Otherwise the request ends immediately with a
 * validation-failed response. The id travels as the "id" query parameter after the apikey.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class CoasterGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<CoasterVO>>, GenericHydrateModel<CoasterVO>>
    {
        const string IdQueryParameter = "id";

        public CoasterGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            // -1 stands for an unset id and makes Validate return false.
            Id = -1;
        }

        public int Id { get; set; }

        public override string RequestId
        {
            get { return "coaster"; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Coaster_full.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool AllowMockup
        {
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override bool Validate()
        {
            // Any id from 0 upward passes; negative ids end the request before loading.
            if (Id < 0)
            {
                return false;
            }

            return true;
        }

        protected override HydrateResponse<GenericHydrateModel<CoasterVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<CoasterVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            // The id is sent in decimal form, for example "id=42".
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
