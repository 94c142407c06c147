/*
 * Sends JSON requests to a server whose base URL is set per instance, and turns each JSON reply
 * into a result entity. A public call hands RetryAsync a factory that builds an HttpWebRequest
 * through CreateRequest and CheckApiUrl; the POST factory also writes the serialized body.
 * RetryAsync sends the request, reads the reply with ReadResponseAsync and deserializes it with
 * CopiedSettings. Every request from one instance shares its cookie container, so cookies set by
 * one reply go out with later calls.
 */
using WellaVo.Managers;
using WellaVo.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestClientBotty;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RestClientIxtario
{
    public partial class RestClient
    {
        /// <summary>
        /// Reads the base URL from the "Server_Url" app setting each time it is called, so each
        /// call returns a new client with its own empty cookie jar.
        /// </summary>
        public static RestClient Initialize()
        {
            return new RestClient(Controller.Settings.GetAppSetting("Server_Url"));
        }

        public static RestClient InitializeV2()
        {
            return new RestClient(Controller.Settings.GetAppSetting("Server_Url_v2"));
        }

        private static readonly string Accept = "application/json";

        private static readonly string Content_Type = "application/json; charset=utf-8";

        private static readonly string Method_Get = "GET";

        private static readonly string Method_Post = "POST";

        /// <summary>
        /// Used both to write request bodies and to read replies; null and default-valued members
        /// are left out of the JSON written.
        /// </summary>
        private static readonly JsonSerializerSettings CopiedSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new DefaultContractResolver(),
            DefaultValueHandling = DefaultValueHandling.Ignore,
            Formatting = Formatting.Indented
        };

        private readonly string _baseUri;

        /// <summary>
        /// Kept for the life of the instance and attached to every request, so session cookies
        /// carry across calls.
        /// </summary>
        private readonly CookieContainer _cookieContainer;

        public RestClient(string baseAddress)
        {
            // Dropping a trailing slash lets CheckApiUrl join base and path with exactly one
            // slash; a null address throws here.
            baseAddress = baseAddress.TrimEnd('/');
            _cookieContainer = new CookieContainer();
            _baseUri = baseAddress;
        }

        /// <summary>
        /// Passes retry as true, so a failing GET is sent once more before any WebException reaches
        /// the caller.
        /// </summary>
        public Task<InfoDataEntity<T>> GetInfoDataRequestAsync<T>(string apiUrl, CancellationToken cancellationToken = default(CancellationToken))
        {
            return RetryAsync<InfoDataEntity<T>>(delegate
            {
                return CreateRequest(apiUrl, Method_Get);
            }, true, cancellationToken);
        }

        /// <summary>
        /// Shorthand that fixes the reply type to SaveInfoEntity.
        /// </summary>
        public Task<SaveInfoEntity> PostRequestAsync<T>(string apiUrl, T postObject) where T : class
        {
            return PostRequestAsync<T, SaveInfoEntity>(apiUrl, postObject);
        }

        public Task<U> PostRequestAsync<T, U>(string apiUrl, T postObject) where T : class where U : SaveInfoEntity, new()
        {
            return RetryAsync<U>(delegate
            {
                // The request stream is opened and filled inside the factory, so the retry builds
                // and fills a fresh request.
                var x = CreateRequest(apiUrl, Method_Post);
                var writer = new StreamWriter(x.GetRequestStream());
                try
                {
                    Serialize(postObject, writer);
                }
                finally
                {
                    if (writer != null)
                    {
                        ((IDisposable)writer).Dispose();
                    }
                }

                return x;
            }, true, default(CancellationToken));
        }

        protected static async Task<string> ReadResponseAsync(Stream stream)
        {
            string result;
            // Disposing the reader also disposes the response stream it wraps.
            StreamReader streamReader = new StreamReader(stream);
            try
            {
                result = await streamReader.ReadToEndAsync();
            }
            finally
            {
                if (streamReader != null)
                {
                    ((IDisposable)streamReader).Dispose();
                }
            }

            return result;
        }

        protected HttpWebRequest CreateRequest(string apiUrl, string verb)
        {
            apiUrl = CheckApiUrl(apiUrl);

            HttpWebRequest tHttpWebRequest = (HttpWebRequest)WebRequest.Create(apiUrl);
            tHttpWebRequest.Method = verb;
            tHttpWebRequest.Accept = Accept;
            tHttpWebRequest.ContentType = Content_Type;
            tHttpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            tHttpWebRequest.AutomaticDecompression = DecompressionMethods.Deflate;
            // Setting the shared container makes this request send stored cookies and store new
            // ones from its reply.
            tHttpWebRequest.CookieContainer = _cookieContainer;

            return tHttpWebRequest;
        }

        private string CheckApiUrl(string apiUrl)
        {
            // A null or empty path targets the base URL itself.
            if (string.IsNullOrEmpty(apiUrl))
            {
                return _baseUri;
            }

            // For example "/lots_v4/" becomes "/lots_v4" before it is appended to the base.
            apiUrl = apiUrl.TrimEnd('/');

            // Paths that do not already start with "/" get it prefixed, so "lots_v4" and
            // "/lots_v4" resolve to the same URL, and base and path meet with one slash.
            bool tStartsWithSlash = apiUrl.StartsWith("/");
            if (tStartsWithSlash == false)
            {
                apiUrl = "/" + apiUrl;
            }

            return _baseUri + apiUrl;
        }

        private static HttpWebResponse GetHttpResponse(WebRequest request, bool blockedOrNoInternetRetry)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // GetResponse also throws WebException for HTTP error statuses, so these are
                // retried too, not just network failures.
                if (!blockedOrNoInternetRetry)
                {
                    throw;
                }

                Logger.Log(ex);

                // Turns the failure into the signal RetryAsync catches to make its second attempt.
                throw new RetryException();
            }
        }

        /// <summary>
        /// The factory is called again for the second attempt, because a request can be sent only
        /// once. After a RetryException one more attempt is made, without retry; a reply that is
        /// not JSON gives a new T with Result Error.
        /// </summary>
        private async Task<T> RetryAsync<T>(Func<HttpWebRequest> createRequest, bool blockedOrNoInternetRetry, CancellationToken cancellationToken) where T : BaseResultEntity, new()
        {
            try
            {
                HttpWebRequest request = createRequest();
                using CancellationTokenRegistration registration = cancellationToken.Register(request.Abort);
                using HttpWebResponse response = GetHttpResponse(request, blockedOrNoInternetRetry);
                // Catches a cancel that arrived after the reply came back, before the body is
                // read.
                cancellationToken.ThrowIfCancellationRequested();
                string text = await ReadResponseAsync(response.GetResponseStream());
                try
                {
                    // A body that deserializes to null, such as an empty reply, becomes an Error
                    // result carrying the HTTP status description.
                    return JsonConvert.DeserializeObject<T>(text, CopiedSettings) ?? new T { Result = Result.Error, ErrorMessage = response.StatusDescription };
                }
                catch (JsonReaderException ex)
                {
                    Logger.Log(ex);
                    return new T { Result = Result.Error };
                }
            }
            catch (RetryException)
            {
            }

            // The second call passes false, so a WebException on it propagates and the retry
            // happens at most once.
            return await RetryAsync<T>(createRequest, false, cancellationToken);
        }

        private void Serialize<T>(T postObject, StreamWriter writer) where T : class
        {
            string data;
            // A null object leaves the body empty, so the POST goes out with no content.
            if (postObject != null)
            {
                data = JsonConvert.SerializeObject(postObject, CopiedSettings);

                writer.Write(data);

                writer.Flush();
                writer.Close();
            }
        }
    }
}
