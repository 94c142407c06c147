/*
 * Wraps HttpWebRequest in a small JSON REST client. Each public call hands GetRequestAsync a
 * delegate that builds the request against the base address. GetRequestAsync sends it, reads the
 * body and deserializes it into a BaseResultEntity subtype. POST bodies are written inside that
 * delegate, so a repeated attempt rebuilds and rewrites the whole request. One CookieContainer per
 * instance is attached to every request, so cookies from earlier responses travel with later calls
 * from the same client.
 */
using WellaVo.Managers;
using WellaVo.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
namespace RestClientIxtario
{
    public class RestClient
    {
        /// <summary>
        /// Every static field is filled in by the static constructor at the end of the class and is
        /// shared by all instances.
        /// </summary>
        private static readonly string _acceptType;
        private static readonly string _contentType;
        private static readonly string _getMethod;
        private static readonly string _postMethod;
        private static readonly JsonSerializerSettings _globalSettings;
        /// <summary>
        /// Stored with trailing gezNumber(8) characters removed, so AddBaseAddress can append its
        /// own prefix directly.
        /// </summary>
        private readonly string _baseAddress;
        /// <summary>
        /// Shared by every request this instance creates, which keeps cookies across calls.
        /// </summary>
        private readonly CookieContainer _cookies;
        public static RestClient Initialize()
        {
            return new RestClient(IxtarioAlerts.gez(9616));
        }
        public static RestClient InitializeV2()
        {
            return new RestClient(IxtarioAlerts.gez(8954));
        }
        /// <summary>
        /// Trims only the end of the address; a null baseAddress throws here.
        /// </summary>
        public RestClient(string baseAddress)
        {
            _cookies = new CookieContainer();
            _baseAddress = baseAddress.TrimEnd((char)IxtarioAlerts.gezNumber(8));
        }
        public Task<InfoDataEntity<T>> GetInfoDataRequestAsync<T>(string apiUrl, CancellationToken cancellationToken = default)
        {
            // The retry flag comes from gezNumber(1), and the token can abort the request while
            // the response is awaited.
            return GetRequestAsync<InfoDataEntity<T>>(() => CreateRequest(apiUrl, _getMethod), IxtarioAlerts.gezNumber(1) != 0, cancellationToken);
        }
        public Task<SaveInfoEntity> PostRequestAsync<T>(string apiUrl, T postObject) where T : class
        {
            return PostRequestAsync<T, SaveInfoEntity>(apiUrl, postObject);
        }
        /// <summary>
        /// U needs a parameterless constructor because GetRequestAsync builds fallback results with
        /// new T().
        /// </summary>
        public Task<U> PostRequestAsync<T, U>(string apiUrl, T postObject) where T : class where U : SaveInfoEntity, new()
        {
            return GetRequestAsync<U>(delegate
            {
                HttpWebRequest request = CreateRequest(apiUrl, RestClient._postMethod);
                // The body is written before GetRequestAsync asks for the response, each time the
                // delegate runs.
                StreamWriter streamWriter = new StreamWriter(request.GetRequestStream());
                try
                {
                    WriteObject(postObject, streamWriter);
                }
                finally
                {
                    if (streamWriter != null)
                    {
                        ((IDisposable)streamWriter).Dispose();
                    }
                }
                return request;
            }, IxtarioAlerts.gezNumber(1) != 0, default(CancellationToken));
        }
        /// <summary>
        /// Reads the whole body into one string; disposing the reader also closes the response
        /// stream.
        /// </summary>
        protected static async Task<string> ReadResponseAsync(Stream stream)
        {
            using StreamReader streamReader = new StreamReader(stream);
            return await streamReader.ReadToEndAsync();
        }
        protected HttpWebRequest CreateRequest(string apiUrl, string verb)
        {
            apiUrl = AddBaseAddress(apiUrl);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(apiUrl);
            httpWebRequest.ContentType = RestClient._contentType;
            httpWebRequest.Accept = RestClient._acceptType;
            httpWebRequest.Method = verb;
            // The flags value comes from gezNumber(9).
            httpWebRequest.AutomaticDecompression = (DecompressionMethods)IxtarioAlerts.gezNumber(9);
            httpWebRequest.CookieContainer = _cookies;
            // Sends the current process identity's default credentials.
            httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            return httpWebRequest;
        }
        /// <summary>
        /// An empty apiUrl yields the bare base address. Otherwise trailing gezNumber(8) characters
        /// are cut and gez(8803) is prefixed when absent. Example: "x" becomes _baseAddress +
        /// gez(8803) + "x", and so does gez(8803) + "x".
        /// </summary>
        private string AddBaseAddress(string apiUrl)
        {
            if (string.IsNullOrEmpty(apiUrl))
            {
                return _baseAddress;
            }
            apiUrl = apiUrl.TrimEnd((char)IxtarioAlerts.gezNumber(8));
            if (!apiUrl.StartsWith(IxtarioAlerts.gez(8803)))
            {
                apiUrl = IxtarioAlerts.gez(8803) + apiUrl;
            }
            return _baseAddress + apiUrl;
        }
        /// <summary>
        /// Every WebException is logged. With retry set it is replaced by RetryException; otherwise
        /// it is rethrown with its original stack.
        /// </summary>
        private static HttpWebResponse GetResponse(WebRequest webRequest, bool retry)
        {
            try
            {
                return (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                Logger.Log(ex);
                if (retry)
                {
                    throw new RetryException();
                }
                throw;
            }
        }
        /// <summary>
        /// A RetryException from GetResponse skips the normal returns and falls through to the
        /// recursive call at the end. Other exceptions reach the caller.
        /// </summary>
        private async Task<T> GetRequestAsync<T>(Func<HttpWebRequest> createRequest, bool retry = true, CancellationToken cancellationToken = default(CancellationToken)) where T : BaseResultEntity, new()
        {
            try
            {
                HttpWebRequest request = createRequest.Invoke();
                // If cancellation fires, the pending request is aborted. The second argument, from
                // gezNumber(0), selects whether the callback uses the captured synchronization
                // context.
                CancellationTokenRegistration cancellationTokenRegistration = cancellationToken.Register(request.Abort, IxtarioAlerts.gezNumber(0) != 0);
                try
                {
                    // GetResponse blocks the calling thread, since it is synchronous.
                    HttpWebResponse httpWebResponse = RestClient.GetResponse(request, retry);
                    try
                    {
                        Stream responseStream = httpWebResponse.GetResponseStream();
                        // Checked only after the response arrives, before any body is read.
                        cancellationToken.ThrowIfCancellationRequested();
                        if (responseStream == null)
                        {
                            // Without a body stream, the result carries the Result value from
                            // gezNumber(0) and the HTTP status description as ErrorMessage.
                            T val = new T();
                            val.Result = (Result)IxtarioAlerts.gezNumber(0);
                            val.ErrorMessage = httpWebResponse.StatusDescription;
                            return val;
                        }
                        string text = await RestClient.ReadResponseAsync(responseStream);
                        // A body containing gez(9613) becomes a WebException thrown outside
                        // GetResponse, so it is not turned into a retry.
                        if (text != null && text.Contains(IxtarioAlerts.gez(9613)))
                        {
                            throw new WebException(IxtarioAlerts.gez(9613));
                        }
                        try
                        {
                            return JsonConvert.DeserializeObject<T>(text, RestClient._globalSettings);
                        }
                        catch (JsonReaderException ex)
                        {
                            // Malformed JSON is logged and replaced by a result whose Result comes
                            // from gezNumber(0); ErrorMessage keeps its default.
                            Logger.Log(ex);
                            T val3 = new T();
                            val3.Result = (Result)IxtarioAlerts.gezNumber(0);
                            return val3;
                        }
                    }
                    finally
                    {
                        if (httpWebResponse != null)
                        {
                            ((IDisposable)httpWebResponse).Dispose();
                        }
                    }
                }
                finally
                {
                    // Disposed before any retry, so the old registration cannot abort anything
                    // later.
                    cancellationTokenRegistration.Dispose();
                }
            }
            catch (RetryException)
            {
            }
            // Reached only after RetryException. createRequest runs again, building a fresh
            // request; the retry flag now comes from gezNumber(0).
            return await GetRequestAsync<T>(createRequest, IxtarioAlerts.gezNumber(0) != 0, cancellationToken);
        }
        private void WriteObject<T>(T value, StreamWriter writer) where T : class
        {
            // A null value leaves the request body empty.
            if (value == null)
            {
                return;
            }
            string jsonString = JsonConvert.SerializeObject(value, RestClient._globalSettings);
            writer.Write(jsonString);
            writer.Flush();
            // Closing here ends the request body; the caller's later Dispose of the same writer
            // then has nothing left to do.
            writer.Close();
        }
        static RestClient()
        {
            _acceptType = IxtarioAlerts.gez(11664);
            // These settings serve both request serialization and response deserialization.
            _globalSettings = new JsonSerializerSettings
            {
                NullValueHandling = (NullValueHandling)IxtarioAlerts.gezNumber(1),
                ContractResolver = new DefaultContractResolver(),
                DefaultValueHandling = (DefaultValueHandling)IxtarioAlerts.gezNumber(1),
                Formatting = (Formatting)IxtarioAlerts.gezNumber(1)
            };
            _getMethod = IxtarioAlerts.gez(11622);
            _postMethod = IxtarioAlerts.gez(11642);
            _contentType = IxtarioAlerts.gez(11645);
        }
    }
}
