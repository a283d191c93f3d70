/*
 * Fetches one park by Id as a GET to the "park" path, with Park_full.json loaded from resources as
 * the mock answer when Environment is Mockup. Validate rejects only negative ids. The constructor
 * does not set Id, so it stays at the int default of 0, which passes validation and is sent as
 * "id=0".
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class ParkGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<ParkVO>>, GenericHydrateModel<ParkVO>>
    {
        const string IdQueryParameter = "id";

        public ParkGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// Defaults to 0 because the constructor leaves it unassigned.
        /// </summary>
        public int Id { get; set; }

        public override string RequestId
        {
            get { return "park"; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Park_full.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool AllowMockup
        {
            // True only for the Mockup environment; every other environment goes to the network.
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override bool Validate()
        {
            // Only negative values fail, so the default of 0 is accepted.
            if (Id < 0)
            {
                return false;
            }

            return true;
        }

        protected override HydrateResponse<GenericHydrateModel<ParkVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<ParkVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            // Added unconditionally after the apikey, for example "id=3".
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
