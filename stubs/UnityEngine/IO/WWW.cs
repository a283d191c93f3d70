// Stand-in for the Unity engine: WWW and WWWForm (web requests over HttpClient, file:// reads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] data;
		string err;
		Dictionary<string, string> headersIn = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Engine.BeginExternalWork();
			Task.Run(() => Run(postData, headers));
		}

		public string url { get; }
		public bool isDone => done;
		public override bool keepWaiting => !done;
		public string error => done ? err : null;
		public byte[] bytes => done && data != null ? data : new byte[0];
		public string text => DecodeText(bytes);
		public Dictionary<string, string> responseHeaders => done ? headersIn : new Dictionary<string, string>();

		async Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				// NotReachable fails every non-file request here; in Unity this property only
				// reports the network state and blocks nothing.
				if (Application.internetReachability == NetworkReachability.NotReachable)
					throw new HttpRequestException("Cannot resolve destination host");
				using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					foreach (var header in headers ?? new Dictionary<string, string>())
					{
						if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove(header.Key);
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
						else
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					using (var response = await client.SendAsync(request, cancel.Token))
					{
						data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
						foreach (var header in response.Headers.Concat(response.Content.Headers))
							headersIn[header.Key] = string.Join(", ", header.Value);
						int code = (int)response.StatusCode;
						headersIn["STATUS"] = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
						if (code < 200 || code > 299)
							err = code + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finally
			{
				done = true;
				Engine.EndExternalWork();
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.LoadImage(bytes);
		}

		public void Dispose()
		{
			if (!done)
				cancel.Cancel();
		}

		internal static string DecodeText(byte[] bytes)
		{
			using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
				return reader.ReadToEnd();
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
			fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
	}
}
