/*
 * Fetches one rating by Id as a GET to the "rating" path, with Rating_full.json from resources as
 * the mock answer in the Mockup environment. Language is overridden to be empty, so PathUrl drops
 * the language segment and becomes "api/v1/rating". Validate rejects negative ids. Because the
 * constructor does not set Id, it defaults to 0 and passes.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class RatingGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<RatingVO>>, GenericHydrateModel<RatingVO>>
    {
        const string IdQueryParameter = "id";

        public RatingGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// Starts at 0 because the constructor does not assign it.
        /// </summary>
        public int Id { get; set; }

        public override string RequestId
        {
            get { return "rating"; }
        }

        public override string Language
        {
            // An empty value makes PathUrl omit the language segment, whatever the current
            // localization language is.
            get { return string.Empty; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Rating_full.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool Validate()
        {
            // Only negative ids fail; 0 is accepted.
            if (Id < 0)
            {
                return false;
            }

            return true;
        }

        protected override bool AllowMockup
        {
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override HydrateResponse<GenericHydrateModel<RatingVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<RatingVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            // Always sent after the apikey, for example "id=4".
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
