/*
 * Fetches a product list as a GET whose path segment is "videos", with Products.json from
 * resources as the mock answer in the Mockup environment. Three optional filters are added to the
 * query after the apikey: limit, userIdentifier and archivedVideos. Each filter is skipped only
 * when it is null, or empty in the case of UserId. Because ArchivedVideos starts at 0, that
 * parameter is sent unless a caller sets it to null.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public class ProductsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<ProductsVO>>, GenericHydrateModel<ProductsVO>>
    {
        const string LimitQueryParameter = "limit";
        const string UserIdQueryParameter = "userIdentifier";
        const string ArchivedVideosQueryParameter = "archivedVideos";

        public ProductsGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            Limit = null;
            UserId = null;
            // 0 rather than null, so "archivedVideos=0" is part of every request that leaves this
            // untouched.
            ArchivedVideos = 0;
        }

        public int? Limit { get; set; }

        /// <summary>
        /// Null or empty means no userIdentifier parameter is added.
        /// </summary>
        public string UserId { get; set; }

        public int? ArchivedVideos { get; set; }

        public override string RequestId
        {
            get { return "videos"; }
        }

        protected override MockupDataDescription MockupData
        {
            get
            {
                return new MockupDataDescription("MockupData", "Products.json", MockupDataDescription.DataOrigin.ResourcesPath);
            }
        }

        protected override bool AllowMockup
        {
            get { return Environment == TargetEnvironment.Mockup; }
        }

        protected override HydrateResponse<GenericHydrateModel<ProductsVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<ProductsVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            // Example: Limit 5, UserId "u1" and ArchivedVideos 1 give
            // "limit=5&userIdentifier=u1&archivedVideos=1" after the apikey, with the parameters
            // in the order they were added.
            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }

            // Checking for empty as well as null matters, because AddQueryParameter throws on an
            // empty value.
            if (!string.IsNullOrEmpty(UserId))
            {
                AddQueryParameter(UserIdQueryParameter, UserId);
            }

            // Setting ArchivedVideos to null is the only way to leave this parameter out.
            if (ArchivedVideos != null)
            {
                AddQueryParameter(ArchivedVideosQueryParameter, ArchivedVideos.Value.ToString());
            }
        }
    }
}
