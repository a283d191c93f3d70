// Stand-in for the app's backend: the api/v1 content service, its images and its media files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	/// <summary>
	/// Serves api/v1/{update_status, categories, category, parks, park, coasters, coaster, videos, video,
	/// tickets, ticket, ratings, rating}[/language] from the JSON files of the content folder (read on each
	/// request), plus /images/* and /media/*. Ratings are kept in memory, seeded from ratings.json.
	/// </summary>
	public sealed class BackendServer : IDisposable
	{
		static readonly string[] Languages = { "en", "de", "fr", "kr" };

		readonly HttpListener listener = new HttpListener();
		readonly string contentDir;
		readonly byte[] signingKey;
		readonly Dictionary<(int video, string user), float> ratings = new Dictionary<(int, string), float>();
		long ratingsChangedAt;

		public BackendServer(int port, string contentDir = null)
		{
			string apiKey = Environment.GetEnvironmentVariable("EVTELIO_API_KEY");
			if (string.IsNullOrEmpty(apiKey))
				throw new InvalidOperationException("EVTELIO_API_KEY is not set");
			signingKey = Encoding.UTF8.GetBytes(apiKey);
			this.contentDir = contentDir ?? Path.Combine(AppContext.BaseDirectory, "Content");
			BaseUrl = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(BaseUrl + "/");
		}

		public string BaseUrl { get; }

		public void Start()
		{
			JObject seed = Load("ratings");
			ratingsChangedAt = (long)seed["updatedAt"];
			foreach (JToken r in seed["items"])
				ratings[((int)r["videoId"], (string)r["userIdentifier"])] = (float)r["value"];
			listener.Start();
			Task.Run(Loop);
		}

		public void Dispose()
		{
			if (listener.IsListening)
				listener.Stop();
			listener.Close();
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			(int status, byte[] body, string type) answer;
			try { answer = Answer(ctx.Request); }
			catch (Exception e) { answer = Json(500, Error(e.Message)); }
			Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> " + answer.status);
			try
			{
				ctx.Response.StatusCode = answer.status;
				ctx.Response.ContentType = answer.type;
				ctx.Response.ContentLength64 = answer.body.Length;
				ctx.Response.OutputStream.Write(answer.body, 0, answer.body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		(int, byte[], string) Answer(HttpListenerRequest req)
		{
			string[] seg = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
			if (seg.Length == 2 && (seg[0] == "images" || seg[0] == "media"))
			{
				string file = Path.Combine(contentDir, seg[0], Path.GetFileName(seg[1]));
				return File.Exists(file) ? (200, File.ReadAllBytes(file), seg[0] == "images" ? "image/png" : "video/mp4") : Json(404, Error("no such file"));
			}
			if (seg.Length < 3 || seg.Length > 4 || seg[0] != "api" || seg[1] != "v1" || (seg.Length == 4 && !Languages.Contains(seg[3])))
				return Json(404, Error("no such path"));
			NameValueCollection q = req.QueryString;
			if (!ValidToken(q["apikey"]))
				return Json(401, Error("missing or invalid apikey"));
			string lang = seg.Length == 4 ? seg[3] : "en";
			string user = q["userIdentifier"];
			string method = req.Headers["X-HTTP-Method-Override"] ?? req.HttpMethod;
			switch (seg[2])
			{
				case "update_status": return Json(200, UpdateStatus());
				case "categories": return Json(200, new JArray(Items("categories", lang).Take(Int(q["limit"], 20))));
				case "category": return One(Items("categories", lang), q);
				case "parks": return Json(200, Page("parks", Items("parks", lang), q));
				case "park": return One(Items("parks", lang), q);
				case "coasters": return Json(200, Page("coasters", Items("coasters", lang), q));
				case "coaster": return One(Items("coasters", lang), q);
				case "videos": return Json(200, Page("videos", Videos(lang, user).Where(v => Listed(v, q["archivedVideos"])), q));
				case "video": return One(Videos(lang, user), q);
				case "tickets": return Json(200, Page("tickets", Items("tickets", lang), q));
				case "ticket": return One(Items("tickets", lang), q);
				case "ratings": return Json(200, Page("ratings", VideoIds().Select(id => Rating(id, user)), q));
				case "rating":
					if (method == "POST")
						return PostRating(req);
					int id = Int(q["id"], -1);
					return VideoIds().Contains(id) ? Json(200, Rating(id, user)) : Json(404, Error("unknown id"));
			}
			return Json(404, Error("no such endpoint"));
		}

		(int, byte[], string) PostRating(HttpListenerRequest req)
		{
			string body;
			using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			NameValueCollection form = HttpUtility.ParseQueryString(body);
			int videoId = Int(form["videoId"], -1);
			string user = form["userIdentifier"];
			if (!float.TryParse(form["value"], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
				|| value < 0f || value > 1f || string.IsNullOrEmpty(user))
				return Json(400, Error("videoId, userIdentifier and a value from 0 to 1 are needed"));
			if (!VideoIds().Contains(videoId))
				return Json(404, Error("unknown id"));
			lock (ratings)
			{
				ratings[(videoId, user)] = value;
				ratingsChangedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
			return Json(200, Rating(videoId, user));
		}

		JObject UpdateStatus()
		{
			long category = Changed("categories"), park = Changed("parks"), coaster = Changed("coasters");
			long video = Changed("videos"), ticket = Changed("tickets");
			return new JObject
			{
				["type"] = video, ["media"] = Math.Max(video, ticket), ["category"] = category, ["park"] = park,
				["coaster"] = coaster, ["video"] = video, ["ticket"] = ticket, ["rating"] = ratingsChangedAt
			};
		}

		JObject Rating(int videoId, string user)
		{
			lock (ratings)
			{
				double[] values = ratings.Where(r => r.Key.video == videoId).Select(r => (double)r.Value).ToArray();
				double sum = values.Sum();
				var rating = new JObject
				{
					["id"] = videoId, ["sum"] = Math.Round(sum, 4), ["count"] = values.Length,
					["average"] = values.Length == 0 ? 0 : Math.Round(sum / values.Length, 4)
				};
				if (user != null && ratings.TryGetValue((videoId, user), out float own))
					rating["own"] = own;
				return rating;
			}
		}

		/// <summary>Published videos always; archived ones when archivedVideos is non-zero or names one of their store ids.</summary>
		static bool Listed(JObject video, string archived)
		{
			if ((string)video["state"] != "STATE_ARCHIVED" || string.IsNullOrEmpty(archived))
				return (string)video["state"] != "STATE_ARCHIVED";
			if (int.TryParse(archived, out int listAll))
				return listAll != 0;
			string[] storeIds = archived.Split(',');
			return video["storeIds"] is JObject ids && ids.Properties().Any(p => storeIds.Contains((string)p.Value));
		}

		IEnumerable<JObject> Videos(string lang, string user)
		{
			List<JObject> videos = Items("videos", lang);
			foreach (JObject v in videos)
				v["ratings"] = Rating((int)v["id"], user);
			return videos;
		}

		IEnumerable<int> VideoIds() => Load("videos")["items"].Select(v => (int)v["id"]);

		List<JObject> Items(string name, string lang)
		{
			var items = (JArray)Load(name)["items"];
			foreach (JProperty p in items.Descendants().OfType<JProperty>().Where(p => p.Value is JObject o && o["en"] != null).ToList())
				p.Value = p.Value[lang] ?? p.Value["en"];
			return items.Cast<JObject>().ToList();
		}

		long Changed(string name) => (long)Load(name)["updatedAt"];

		JObject Load(string name) => JObject.Parse(File.ReadAllText(Path.Combine(contentDir, name + ".json")));

		(int, byte[], string) One(IEnumerable<JObject> items, NameValueCollection q)
		{
			int id = Int(q["id"], -1);
			JObject item = items.FirstOrDefault(i => (int)i["id"] == id);
			return item != null ? Json(200, item) : Json(404, Error("unknown id"));
		}

		static JObject Page(string key, IEnumerable<JObject> items, NameValueCollection q)
		{
			List<JObject> all = items.ToList();
			int limit = Int(q["limit"], 20);
			return new JObject { ["page"] = 1, ["limit"] = limit, ["total"] = all.Count, [key] = new JArray(all.Take(limit)) };
		}

		bool ValidToken(string token)
		{
			string[] part = token?.Split('.');
			if (part == null || part.Length != 3)
				return false;
			try
			{
				JObject header = JObject.Parse(Encoding.UTF8.GetString(Base64Url(part[0])));
				JObject payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url(part[1])));
				byte[] signature = HMACSHA256.HashData(signingKey, Encoding.ASCII.GetBytes(part[0] + "." + part[1]));
				return (string)header["alg"] == "HS256" && CryptographicOperations.FixedTimeEquals(signature, Base64Url(part[2]))
					&& payload["exp"] != null && (long)payload["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
			catch (Exception) { return false; }
		}

		static byte[] Base64Url(string s)
		{
			s = s.Replace('-', '+').Replace('_', '/');
			return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
		}

		static int Int(string s, int fallback) => int.TryParse(s, out int n) ? n : fallback;

		static JObject Error(string message) => new JObject { ["error"] = message };

		(int, byte[], string) Json(int status, JToken json) =>
			(status, Encoding.UTF8.GetBytes(json.ToString(Formatting.None).Replace("{base}", BaseUrl)), "application/json; charset=utf-8");
	}
}
