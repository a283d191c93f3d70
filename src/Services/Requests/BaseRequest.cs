/*
 * Base for coroutine-driven HTTP requests that collect headers and query parameters in
 * dictionaries, build a Url from Host, PathUrl and a query string, and report a typed response
 * through OnRequestFinishedHandler. SetupRequest fills both dictionaries through the subclass's
 * SetupQueryParameters and SetupHeaders. It has to run before Url is read or CreateWww is called,
 * because Url is rebuilt from whatever QueryParameters holds at that moment. StartRequest yields
 * the WWW from CreateWww, wraps the result with CreateResponseObject and HandleResponse, and then
 * either raises the event or leaves completion to an IProcessHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Services.Interfaces;
using Services.Response;

namespace Services.Requests
{
    public abstract class BaseRequest<TResponse> : IRequest
        where TResponse : BaseResponse
    {
        public delegate void OnRequestFinishedEvent(TResponse response);
        public event OnRequestFinishedEvent OnRequestFinishedHandler;

        /// <summary>
        /// Both dictionaries are filled through AddCustomHeader and AddQueryParameter, which
        /// overwrite an existing key, so running setup twice still leaves one entry per key.
        /// </summary>
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly Dictionary<string, string> queryParameters = new Dictionary<string, string>();

        /// <summary>
        /// Pieces of the query string that GetQueryString assembles.
        /// </summary>
        public static readonly string QueryDelimiter = "?";
        public static readonly string QueryKVDelimiter = "&";
        public static readonly string KeyValueSeparator = "=";

        public Dictionary<string, string> Headers
        {
            get { return headers; }
        }

        public Dictionary<string, string> QueryParameters
        {
            get { return queryParameters; }
        }

        public virtual string Url
        {
            get
            {
                // new Uri(hostUri, PathUrl) resolves PathUrl relative to Host. If Host's path does
                // not end in a slash, its last segment is replaced by PathUrl.
                Uri hostUri = new Uri(Host);
                Uri targetUrl = new Uri(hostUri, PathUrl);

                string queryString = GetQueryString(QueryParameters);

                // The query string is appended after AbsoluteUri; with no parameters it is empty
                // and nothing is added.
                return targetUrl.AbsoluteUri + queryString;
            }
        }

        public abstract string RequestId { get; }

        public abstract RequestMethod RequestType { get; }

        public abstract string Host { get; }

        public abstract string PathUrl { get; }

        public virtual IEnumerator StartRequest(IProcessHandler processHandler)
        {
            using (var request = CreateWww())
            {
                // Yielding a WWW resumes the coroutine once the download has finished or failed.
                yield return request;

                TResponse response = CreateResponseObject();
                response.HandleResponse(request);

                if (processHandler != null)
                {
                    // With a handler, the event is raised here only when ProcessRequest returns
                    // false. When it returns true, nothing is raised here, and FinishRequest can
                    // raise the event later.
                    if (!processHandler.ProcessRequest(this, response))
                    {
                        OnRequestFinished(response);
                    }
                }
                else
                {
                    OnRequestFinished(response);
                }
            }
        }

        public virtual string GenerateHash()
        {
            // The full Url, query string included, is the hash, so two requests with the same
            // host, path and parameters get the same value.
            return Url;
        }

        // We need to override that method in the derived classes
        protected virtual TResponse CreateResponseObject()
        {
            // The as cast returns null unless TResponse is BaseResponse itself, so any other
            // response type relies on this override.
            return new BaseResponse(RequestId) as TResponse;
        }

        #region Mockup

        /// <summary>
        /// Describes where a mock response file lives; BaseEvtelioRequest combines Path and
        /// Filename differently depending on Origin.
        /// </summary>
        protected class MockupDataDescription
        {
            public enum DataOrigin
            {
                ResourcesPath,
                AbsolutePath,
                PersistentDataPath
            }

            public string Path { get; private set; }
            public string Filename { get; private set; }

            public DataOrigin Origin { get; private set; }

            public MockupDataDescription(string path, string filename, DataOrigin fileOrigin)
            {
                Path = path;
                Filename = filename;
                Origin = fileOrigin;
            }
        }

        #endregion

        #region Request Settings Setup

        /// <summary>
        /// Query parameters are added before headers, and neither step clears entries added
        /// earlier.
        /// </summary>
        public virtual void SetupRequest()
        {
            SetupQueryParameters();
            SetupHeaders();
        }

        public void AddCustomHeader(string key, string data)
        {
            // Null or empty keys and values are rejected with ArgumentNullException, even though
            // an empty string is not null.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Key is not valid");
            }

            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException("data", "Data is not valid");
            }

            // A repeated key replaces the stored value instead of throwing, as Dictionary.Add
            // would.
            if (Headers.ContainsKey(key))
            {
                Headers[key] = data;
            }
            else
            {
                Headers.Add(key, data);
            }
        }

        protected virtual void SetupHeaders()
        {
            // Maps each RequestMethod to the matching X-HTTP-Method-Override value; any other
            // value throws NotImplementedException. The Evtelio POST, PUT and DELETE bases replace
            // this method.
            switch (RequestType)
            {
                case RequestMethod.Get:
                    AddCustomHeader("X-HTTP-Method-Override", "GET");
                    break;

                case RequestMethod.Post:
                    AddCustomHeader("X-HTTP-Method-Override", "POST");
                    break;

                case RequestMethod.Put:
                    AddCustomHeader("X-HTTP-Method-Override", "PUT");
                    break;

                case RequestMethod.Delete:
                    AddCustomHeader("X-HTTP-Method-Override", "DELETE");
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Subclasses build the WWW here, and StartRequest calls it once per run.
        /// </summary>
        protected abstract WWW CreateWww();

        public void AddQueryParameter(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Key is not valid");
            }

            // Empty values throw, so optional parameters have to be checked before this call, as
            // the request classes do for Limit and UserId.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value", "Value is not valid");
            }

            if (QueryParameters.ContainsKey(key))
            {
                QueryParameters[key] = value;
            }
            else
            {
                QueryParameters.Add(key, value);
            }
        }

        protected static string GetQueryString(Dictionary<string, string> queryStringParameters)
        {
            // An empty dictionary yields an empty string, so Url gets no "?".
            if (queryStringParameters.Count == 0) { return string.Empty; }

            bool isSecondary = false;
            // Builds "?k1=v1&k2=v2" in the dictionary's enumeration order. For example, apikey "a
            // b" and limit "10" give "?apikey=a%20b&limit=10".
            string queryString = QueryDelimiter;

            foreach (KeyValuePair<string, string> keyValuePair in queryStringParameters)
            {
                // isSecondary puts "&" before every pair except the first.
                if (isSecondary)
                {
                    queryString += QueryKVDelimiter;
                }

                queryString += (keyValuePair.Key + KeyValueSeparator);
                // Only values pass through Uri.EscapeDataString; keys are used exactly as given.
                queryString += Uri.EscapeDataString(keyValuePair.Value);
                isSecondary = true;
            }

            return queryString;
        }

        protected abstract void SetupQueryParameters();

        #endregion

        #region Request CallbackHandling

        /// <summary>
        /// Method for manual calling back the given handler by creating response object.
        /// In most cases this should NOT be used. The handler will be anyway called from
        /// the HandleResponse method of the request, which is called internally, when
        /// the response is received.
        /// One case, where should be used is if you do custom async loading stuff and want
        /// the handler to be called when the custom job is finished. 
        /// </summary>
        public void FinishRequest(TResponse response)
        {
            OnRequestFinished(response);
        }

        /// <summary>
        /// Method for handling the request callback response
        /// </summary>
        protected virtual void OnRequestFinished(TResponse response)
        {
            // The null check skips the call when no subscriber is attached, so finishing a request
            // without listeners is harmless.
            if (OnRequestFinishedHandler != null)
            {
                OnRequestFinishedHandler(response);
            }
        }

        #endregion
    }
}
