using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Evtelio.Services.Requests;
using Evtelio.Utils;
using Newtonsoft.Json.Linq;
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
        static string FreshData()
        {
            Engine.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "evtelio-services-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("EVTELIO_DATA", dir);
            // The image cache is a singleton over the persistent path, so it starts over per test.
            typeof(ImageCache).GetField("_cache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            ImageCache.Instance = null;
            return dir;
        }

        static ApiClient NewClient()
        {
            return new GameObject("ApiClient").AddComponent<ApiClient>();
        }

        static HydrateResponse<TModel> Run<TModel>(BaseEvtelioRequest<HydrateResponse<TModel>, TModel> request, float maxSeconds = 5f)
            where TModel : HydrateModel, new()
        {
            HydrateResponse<TModel> result = null;
            request.OnRequestFinishedHandler += r => result = r;
            NewClient().StartRequest(request);
            Engine.RunUntil(() => result != null, maxSeconds);
            return result;
        }

        // J4: a request that fails validation answers at once and never builds a URL or a WWW.
        [Fact]
        public void InvalidRequestFailsValidationWithoutNetwork()
        {
            FreshData();
            var request = new RatingPostRequest(TargetEnvironment.Production) { VideoId = 1, UserId = "user", Value = 1.5f };
            HydrateResponse<GenericHydrateModel<RatingVO>> result = null;
            request.OnRequestFinishedHandler += r => result = r;

            NewClient().StartRequest(request);
            Engine.RunUntil(() => result != null, 0.1f);

            Assert.NotNull(result);
            Assert.Equal(ServiceError.ValidationError, result.ErrorType);
            Assert.Equal(-1, result.ResponseStatus);
            Assert.Null(result.Model);
            Assert.Equal(3, request.QueryParameters["apikey"].Split('.').Length);
        }

        // J4: the apikey is a JWT (HS256 over EVTELIO_API_KEY) with iat and exp.
        [Fact]
        public void TokenIsSignedJwt()
        {
            Environment.SetEnvironmentVariable("EVTELIO_API_KEY", "services-test-key");
            string[] parts = new JsonTokenProvider().Token.Split('.');

            Assert.Equal(3, parts.Length);
            byte[] signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes("services-test-key"), Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
            Assert.Equal(Convert.ToBase64String(signature).TrimEnd('=').Replace('+', '-').Replace('/', '_'), parts[2]);
            JObject header = JObject.Parse(FromBase64Url(parts[0]));
            JObject payload = JObject.Parse(FromBase64Url(parts[1]));
            Assert.Equal("HS256", (string)header["alg"]);
            Assert.True((long)payload["exp"] > (long)payload["iat"]);
        }

        static string FromBase64Url(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Encoding.UTF8.GetString(Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '=')));
        }

        // J4: the status code comes from the STATUS header, also for errors.
        [Fact]
        public void ResponseCodeIsReadFromStatusHeader()
        {
            FreshData();
            using (var listener = new HttpListener())
            {
                int port = 20000 + new System.Random().Next(20000);
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task.Run(() =>
                {
                    var context = listener.GetContext();
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                });

                var www = new WWW("http://127.0.0.1:" + port + "/missing");
                Assert.True(Engine.RunUntil(() => www.isDone, 10f));
                Assert.Equal(404, ResponseCodeParser.GetResponseCode(www));
            }
        }

        // J5: every request in Mockup answers from Resources/MockupData after the random delay.
        [Fact]
        public void MockupRequestsAnswerFromResourcesAfterDelay()
        {
            FreshData();
            var categories = Run(new CategoriesGetRequest(TargetEnvironment.Mockup));
            Assert.True(Time.time >= Const.Mockup.MockupDelayFrom);
            Assert.Equal(ServiceError.None, categories.ErrorType);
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

        // J1/J2: the local data envelopes round-trip through the persistent folder.
        [Fact]
        public void LocalDataRoundTrip()
        {
            string dir = FreshData();
            var categories = new List<CategoryVO> { new CategoryVO { Id = 7, Title = "Wood", ImageUrl = "http://x/c.png" } };
            var local = LocalCategoriesVO.FromCategories(categories);

            Filesystem.SaveJson(ref local, Filesystem.Combine(Filesystem.PersistentPath, "TempData"), "categories.ar");

            Assert.True(File.Exists(Path.Combine(dir, "TempData", "categories.ar")));
            var loaded = Filesystem.LoadJson<LocalCategoriesVO>(Filesystem.Combine(Filesystem.PersistentPath, "TempData"), "categories.ar");
            Assert.Equal(local.SavedAt, loaded.SavedAt);
            Assert.Equal(DateTimeKind.Utc, loaded.SavedAt.Kind);
            Assert.Equal("Wood", loaded.Categories[0].Title);
            Assert.Null(Filesystem.LoadJson<LocalCategoriesVO>(Filesystem.PersistentPath, "missing.ar"));
        }

        // J6: a local path is read as is; a file URL is loaded, cached, and then answered from the cache; a missing file is
        // reported invalid; each callback runs once.
        [Fact]
        public void ImageLoaderLoadsCachesAndFails()
        {
            string dir = FreshData();
            string png = Path.Combine(dir, "source.png");
            File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
            string url = new Uri(png).AbsoluteUri;

            var results = new List<ImageLoaderResult>();
            ImageLoader.GetImage(png, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 0, 1f));
            Assert.True(results[0].IsValid());
            Assert.False(ImageCache.Instance.ContainsUrl(png));

            ImageLoader.GetImage(url, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 1, 10f));
            Engine.RunFrames(5);
            Assert.Equal(2, results.Count);
            Assert.True(results[1].IsValid());
            Assert.False(results[1].FromLocal);
            Assert.True(ImageCache.Instance.ContainsUrl(url));

            File.Delete(png);
            ImageLoader.GetImage(url, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 2, 10f));
            Assert.True(results[2].IsValid());
            Assert.True(results[2].FromLocal);

            ImageLoader.GetImage(new Uri(Path.Combine(dir, "missing.png")).AbsoluteUri, results.Add);
            Assert.True(Engine.RunUntil(() => results.Count > 3, 10f));
            Engine.RunFrames(5);
            Assert.Equal(4, results.Count);
            Assert.False(results[3].IsValid());
        }
    }
}
