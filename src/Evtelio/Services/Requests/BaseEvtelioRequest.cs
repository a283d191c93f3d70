/*
 * Builds the shared URL, validation and mock-response behaviour for the Evtelio API requests on
 * top of BaseRequest. Host comes from Environment, and PathUrl joins a version, the subclass
 * RequestId and a language code. StartRequest first runs Validate and finishes with a
 * validation-failed response when it returns false. Otherwise, when the subclass allows mockups
 * and supplies MockupData, it waits a random delay and answers from a local file; if not, it runs
 * the real network request. The apikey query parameter from TokenProvider is added first by
 * SetupQueryParameters, and subclasses append their own parameters after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Services.Interfaces;
using Services.Models;
using Services.Requests;
using Services.Response;
using Services.Utils.JWT;
using Evtelio.Utils;
using Services.VO;

namespace Evtelio.Services.Requests
{
    public abstract class BaseEvtelioRequest<TResponse, TModel> : BaseRequest<TResponse>
        where TResponse : HydrateResponse<TModel>
        where TModel : HydrateModel, new()
    {
        /// <summary>
        /// Backing field for Environment; requests target production unless a subclass constructor
        /// assigns another value.
        /// </summary>
        TargetEnvironment env = TargetEnvironment.Production;

        protected abstract bool AllowMockup { get; }

        /// <summary>
        /// Its Token becomes the apikey query value in SetupQueryParameters.
        /// </summary>
        protected readonly JsonTokenProvider TokenProvider = new JsonTokenProvider();

        #region Properties

        public TargetEnvironment Environment
        {
            get { return env; }
            protected set { env = value; }
        }

        public virtual string Version
        {
            get { return "v1"; }
        }

        /// <summary>
        /// Maps the current localization language to a URL segment. Korean becomes "kr", and every
        /// language without its own case falls back to "en", just as English does. An override may
        /// return an empty string to drop the segment from PathUrl.
        /// </summary>
        public virtual string Language
        {
            get
            {
                switch (LocalizationSupport.CurrentLanguage)
                {
                    case SystemLanguage.German: return "de";
                    case SystemLanguage.Korean: return "kr";
                    case SystemLanguage.French: return "fr";
                    case SystemLanguage.English: return "en";
                    default: return "en";
                }
            }
        }

        /// <summary>
        /// Only Production selects ProductionUrl; every other environment, Mockup included,
        /// resolves to StageUrl.
        /// </summary>
        public override string Host
        {
            get
            {
                switch (Environment)
                {
                    case TargetEnvironment.Production: return Const.Requests.ProductionUrl;
                }

                return Const.Requests.StageUrl;
            }
        }

        public override string PathUrl
        {
            // With the defaults, RequestId "categories" and German selected, this gives
            // "api/v1/categories/de". An empty Language, as RatingGetRequest returns, gives
            // "api/v1/rating" with no trailing slash.
            get { return "api/" + Version + "/" + RequestId + (string.IsNullOrEmpty(Language) ? string.Empty : "/" + Language); }
        }

        protected abstract MockupDataDescription MockupData { get; }

        #endregion

        #region Request

        /// <summary>
        /// The mockup branch raises OnRequestFinished directly and never passes the response to
        /// processHandler, unlike the network path in BaseRequest.
        /// </summary>
        public override IEnumerator StartRequest(IProcessHandler processHandler)
        {
            // A failed Validate finishes at once with a response marked ValidationFailed; no file
            // is read and nothing is sent.
            if (!Validate())
            {
                TResponse response = CreateResponseObject();
                response.ValidationFailed();
                OnRequestFinished(response);
                yield break;
            }

            if (AllowMockup && MockupData != null)
            {
                string fileContent = null;
                string error = null;
                // The wait length is picked between the two Const.Mockup bounds before the file is
                // read.
                float secToWait = UnityEngine.Random.Range(Const.Mockup.MockupDelayFrom, Const.Mockup.MockupDelayTo);

                yield return new WaitForSeconds(secToWait);

                try
                {
                    switch (MockupData.Origin)
                    {
                        case MockupDataDescription.DataOrigin.ResourcesPath:
                            // Resources and absolute origins both join Path and Filename into one
                            // path before loading.
                            string relFilePath = Filesystem.Combine(MockupData.Path, MockupData.Filename);
                            fileContent = Filesystem.LoadTextFromResourcePath(relFilePath);
                            break;

                        case MockupDataDescription.DataOrigin.AbsolutePath:
                            string absFilePath = Filesystem.Combine(MockupData.Path, MockupData.Filename);
                            fileContent = Filesystem.LoadText(absFilePath);
                            break;

                        case MockupDataDescription.DataOrigin.PersistentDataPath:
                            // Unlike the other origins, Path is resolved under
                            // Filesystem.PersistentPath and Filename is passed as a separate
                            // argument.
                            string filePath = Filesystem.Combine(Filesystem.PersistentPath, MockupData.Path);
                            fileContent = Filesystem.LoadText(filePath, MockupData.Filename);
                            break;

                        default:
                            throw new NotImplementedException("Unknown MockupData.Origin " + MockupData.Origin);
                    }
                }
                catch (Exception e)
                {
                    // Any load failure, including an unknown Origin, is turned into null content
                    // plus the exception message, so the coroutine does not throw and HandleMockup
                    // receives the error instead.
                    fileContent = null;
                    error = e.Message;
                }

                TResponse response = CreateResponseObject();
                response.HandleMockup(fileContent, error);
                OnRequestFinished(response);
            }
            else
            {
                // Unity runs the yielded enumerator as a nested coroutine, so this step lasts
                // until the whole network request has completed.
                yield return base.StartRequest(processHandler);
            }
        }

        /// <summary>
        /// The default accepts every request; subclasses with a required id override it.
        /// </summary>
        protected virtual bool Validate()
        {
            return true;
        }

        #endregion

        #region SettingsSetup

        protected override void SetupQueryParameters()
        {
            // AddQueryParameter throws ArgumentNullException if the token is null or empty.
            // Subclasses call this base first and then add their own parameters.
            AddQueryParameter("apikey", TokenProvider.Token);
        }

        #endregion
    }
}
