using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Backend;
using Newtonsoft.Json.Linq;
using Services.Utils.JWT;
using Xunit;

namespace Evtelio.Tests
{
	public class BackendTests
	{
		static BackendServer StartServer()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(JsonTokenProvider.ApiKeyVariable)))
				Environment.SetEnvironmentVariable(JsonTokenProvider.ApiKeyVariable, "test-key");
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = new BackendServer(port);
			server.Start();
			return server;
		}

		[Fact]
		public async Task RefusesRequestsWithoutApikeyAndUnknownIds()
		{
			using (BackendServer server = StartServer())
			using (var http = new HttpClient())
			{
				string token = new JsonTokenProvider().Token;
				Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync(server.BaseUrl + "/api/v1/categories/en")).StatusCode);
				Assert.Equal(HttpStatusCode.OK, (await http.GetAsync(server.BaseUrl + "/api/v1/video/en?apikey=" + token + "&id=1")).StatusCode);
				Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(server.BaseUrl + "/api/v1/video/en?apikey=" + token + "&id=999")).StatusCode);
			}
		}

		[Fact]
		public async Task RatingPostRecomputesTheAverage()
		{
			using (BackendServer server = StartServer())
			using (var http = new HttpClient())
			{
				string url = server.BaseUrl + "/api/v1/rating?apikey=" + new JsonTokenProvider().Token;
				JObject before = JObject.Parse(await http.GetStringAsync(url + "&id=3"));
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["videoId"] = "3", ["userIdentifier"] = "tester", ["value"] = "1.00" });
				JObject after = JObject.Parse(await (await http.PostAsync(url, form)).Content.ReadAsStringAsync());

				Assert.Equal((int)before["count"] + 1, (int)after["count"]);
				Assert.Equal(((double)before["sum"] + 1) / ((int)before["count"] + 1), (double)after["average"], 3);
				Assert.Equal(1.0, (double)after["own"]);
			}
		}
	}
}
