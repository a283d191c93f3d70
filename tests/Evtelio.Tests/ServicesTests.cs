/*
 * Tests for the request services and the image loader, each run on the stepped test engine over a
 * fresh data folder. FreshData resets the engine, points EVTELIO_DATA at an empty temp folder and
 * clears the image cache singleton, so no test sees another test's cache. Run subscribes to a
 * request's finish event, starts the request on a new ApiClient and advances the engine until the
 * answer arrives. Requests are checked three ways: failing validation, against the live backend,
 * and in Mockup, where they answer from bundled data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtelio.Services.Requests;
using Services;
using Services.Models;
using Services.Requests;
using Services.Response;
using Services.Utils;
using Services.Utils.JWT;
using Services.VO;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Call first in every test: it returns the new folder so a test can write its own files
        /// beside the cache.
        /// </summary>
        static string FreshData()
        {
            Engine.Reset();
            // A Guid in the name keeps each run's folder unique, so no files are left over from
            // earlier runs.
            string dir = Path.Combine(Path.GetTempPath(), "evtelio-services-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("EVTELIO_DATA", dir);
            // The image cache is a singleton over the persistent path, so it starts over per test.
            typeof(ImageCache).GetField("_cache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Clearing both the static field and Instance means the next image request builds a
            // new cache over the new folder.
            ImageCache.Instance = null;
            return dir;
        }

        static ApiClient NewClient()
        {
            return new GameObject("ApiClient").AddComponent<ApiClient>();
        }

        /// <summary>
        /// The handler is attached before StartRequest, so an answer given at once, as on failed
        /// validation, is still caught. If nothing arrives within maxSeconds the result stays null,
        /// and the caller's first member access fails the test.
        /// </summary>
        static HydrateResponse<TModel> Run<TModel>(BaseEvtelioRequest<HydrateResponse<TModel>, TModel> request, float maxSeconds = 5f)
            where TModel : HydrateModel, new()
        {
            HydrateResponse<TModel> result = null;
            request.OnRequestFinishedHandler += r => result = r;
            NewClient().StartRequest(request);
            Engine.RunUntil(() => result != null, maxSeconds);
            return result;
        }

        // A request that fails validation answers at once and never builds a URL or a WWW.
        [Fact]
        public void InvalidRequestFailsValidationWithoutNetwork()
        {
            FreshData();
            // VideoId and UserId are valid here, as the Mockup test posts the same kind of values;
            // Value 1.5 is the field that fails validation.
            var request = new RatingPostRequest(TargetEnvironment.Production) { VideoId = 1, UserId = "user", Value = 1.5f };
            HydrateResponse<GenericHydrateModel<RatingVO>> result = null;
            request.OnRequestFinishedHandler += r => result = r;

            NewClient().StartRequest(request);
            // The window of 0.1 seconds is too short for any network round trip, so an answer here
            // can only come from validation.
            Engine.RunUntil(() => result != null, 0.1f);

            Assert.NotNull(result);
            Assert.Equal(ServiceError.ValidationError, result.ErrorType);
            // -1 marks that no HTTP status was received.
            Assert.Equal(-1, result.ResponseStatus);
            Assert.Null(result.Model);
            // The apikey parameter is filled in even on failure: a token of three dot-separated
            // parts, as a JWT has.
            Assert.Equal(3, request.QueryParameters["apikey"].Split('.').Length);
        }

        // Against the backend, one video hydrates its VO, and a ticket with a null store id; an unknown id and a
        // wrong apikey end in the request's failure; a rating posted under a comma-decimal culture, by a user whose
        // id holds query characters, comes back with the video's count and average changed and as the user's own.
        [Fact]
        public void BackendRequestsHydrateFailAndPostARating()
        {
            Assert.NotNull(App.Backend); // started on first use
            // The real key is kept so the finally block below can restore it after the wrong-key
            // request.
            string secret = Environment.GetEnvironmentVariable(JsonTokenProvider.ApiKeyVariable);
            FreshData();
            var video = Run(new ProductGetRequest { Id = 2 });
            Assert.Equal(ServiceError.None, video.ErrorType);
            ProductVO product = video.Model.Response;
            Assert.Equal("Blue Rocket launch", product.Title);
            Assert.Equal(2, product.Rating.Id);
            StoreIdVO ticketIds = Run(new TicketGetRequest(TargetEnvironment.Production) { Id = 2 }).Model.Response.StoreBundleIDs;
            Assert.Equal((null, "com.evtelio.ticket2"), (ticketIds.Apple, ticketIds.Google));

            var unknown = Run(new ProductGetRequest { Id = 999 });
            // Only the token changes, so the 401 can only come from the key.
            Environment.SetEnvironmentVariable(JsonTokenProvider.ApiKeyVariable, "wrong-key");
            HydrateResponse<GenericHydrateModel<ProductVO>> refused;
            try { refused = Run(new ProductGetRequest { Id = 2 }); }
            finally { Environment.SetEnvironmentVariable(JsonTokenProvider.ApiKeyVariable, secret); }
            Assert.Equal(new long[] { 404, 401 }, new[] { unknown.ResponseStatus, refused.ResponseStatus });
            Assert.All(new[] { unknown, refused }, r => Assert.True(r.ErrorType == ServiceError.Fail && r.Model == null));

            // The '&', '=', space and '#' would split or cut the query string unless escaped. The
            // Guid makes the user new on each run, so this post adds a rating instead of changing
            // an earlier one.
            string user = "user&id=" + Guid.NewGuid().ToString("N") + " #1";
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under de-DE, 0.4 formats as "0,4", so a passing test shows the value is sent in a
            // culture-independent form.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            RatingVO rating;
            try { rating = Run(new RatingPostRequest(TargetEnvironment.Production) { VideoId = 2, UserId = user, Value = 0.4f }).Model.Response; }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // Worked example: with Count 3 and Sum 2.0 before the post, the new Count is 4 and the
            // Average is (2.0 + 0.4) / 4 = 0.6, checked to 3 decimal places.
            Assert.Equal(product.Rating.Count + 1, rating.Count);
            Assert.Equal((product.Rating.Sum + 0.4f) / (product.Rating.Count + 1), rating.Average, 3);
            Assert.Equal(0.4f, rating.Own, 3);
            // Reading the ratings back under the same escaped id shows the rating was stored for
            // that user.
            Assert.Equal(0.4f, Run(new RatingsGetRequest(TargetEnvironment.Production) { UserId = user }).Model.Response.Ratings.Single(r => r.Id == 2).Own, 3);
        }

        // Every request in Mockup answers from Resources/MockupData after the random delay.
        [Fact]
        public void MockupRequestsAnswerFromResourcesAfterDelay()
        {
            FreshData();
            var categories = Run(new CategoriesGetRequest(TargetEnvironment.Mockup));
            // Engine time must have advanced at least the minimum mockup delay before the first
            // answer came.
            Assert.True(Time.time >= Const.Mockup.MockupDelayFrom);
            Assert.Equal(ServiceError.None, categories.ErrorType);
            // The mockup data holds exactly three categories.
            Assert.Equal(3, categories.Model.Response.Count);

            var products = Run(new ProductsGetRequest(TargetEnvironment.Mockup));
            Assert.Contains(products.Model.Response.Products, p => p.GroupType == ProductGroupType.Event);
            Assert.True(Run(new CategoryGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new ParksGetRequest(TargetEnvironment.Mockup)).Model.IsValid());
            Assert.True(Run(new ParkGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new CoastersGetRequest(TargetEnvironment.Mockup)).Model.IsValid());
            Assert.True(Run(new CoasterGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new ProductGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new TicketsGetRequest(TargetEnvironment.Mockup)).Model.IsValid());
            Assert.True(Run(new TicketGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new RatingsGetRequest(TargetEnvironment.Mockup)).Model.IsValid());
            Assert.True(Run(new RatingGetRequest(TargetEnvironment.Mockup) { Id = 1 }).Model.IsValid());
            Assert.True(Run(new RatingPostRequest(TargetEnvironment.Mockup) { VideoId = 1, UserId = "u", Value = 0.5f }).Model.IsValid());
            Assert.True(Run(new UpdateStatusGetRequest(TargetEnvironment.Mockup)).Model.IsValid());
        }

        // A local path is read as is; a file URL is loaded, cached, and then answered from the cache; a missing file is
        // reported invalid; each callback runs once.
        [Fact]
        public void ImageLoaderLoadsCachesAndFails()
        {
            string dir = FreshData();
            string png = Path.Combine(dir, "source.png");
            // A 4x4 blank texture is enough for a valid PNG file.
            File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
            string url = new Uri(png).AbsoluteUri;

            var results = new List<ImageLoaderResult>();
            ImageLoader.GetImage(png, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 0, 1f));
            Assert.True(results[0].IsValid());
            // A plain local path is read directly and never enters the cache.
            Assert.False(ImageCache.Instance.ContainsUrl(png));

            ImageLoader.GetImage(url, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 1, 10f));
            // Five extra frames give a second callback time to show up; the count of 2 proves each
            // callback runs once.
            Engine.RunFrames(5);
            Assert.Equal(2, results.Count);
            Assert.True(results[1].IsValid());
            Assert.False(results[1].FromLocal);
            Assert.True(ImageCache.Instance.ContainsUrl(url));

            // With the source gone, the third answer can only come from the cache, which FromLocal
            // confirms.
            File.Delete(png);
            ImageLoader.GetImage(url, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 2, 10f));
            Assert.True(results[2].IsValid());
            Assert.True(results[2].FromLocal);

            ImageLoader.GetImage(new Uri(Path.Combine(dir, "missing.png")).AbsoluteUri, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 3, 10f));
            // These frames again rule out a late second callback for the failed load.
            Engine.RunFrames(5);
            Assert.Equal(4, results.Count);
            Assert.False(results[3].IsValid());
        }
    }
}
