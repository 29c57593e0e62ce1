/*
 * Sends JSON requests to the API under the client's base address and turns replies into typed
 * results or exceptions. All four public verbs funnel into RetrieveResponseAsync. That method adds
 * an optional body, bearer token and API key, sends the request, reads the whole body and then
 * returns or throws. StatusCode is overwritten by each call, and Error only on a 503.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using ApiTools.ApiResponses;

namespace TorbeLia.Models
{
    public class ZenvotraComponentApiBase
    {
        /// <summary>
        /// Never cancelled, so a request ends only on a reply or on HttpClient's own timeout.
        /// </summary>
        protected CancellationToken _cancellationToken;
        protected HttpClient _client;
        public ApiError Error { get; protected set; }
        public string? JwtToken { get; protected set; }
        public HttpStatusCode StatusCode { get; protected set; }
        public string? BaseAddress { get; protected set; }

        public ZenvotraComponentApiBase(HttpClient httpClient)
        {
            _client = httpClient;
            // With a base address ending in '/', an endpoint of '/Account/GetAccount' goes to
            // '<base>Api/Account/GetAccount'. Without the trailing slash, 'Api' is glued onto the
            // last path segment.
            BaseAddress = $"{_client.BaseAddress}Api";
            _cancellationToken = new CancellationToken();
        }

        public async Task<T> GetAsync<T>(string url, string? authToken = null, string? apiKeyValue = null)
        {
            return await RetrieveResponseAsync<T>(HttpMethod.Get, url, null, authToken, apiKeyValue);
        }

        public async Task<TResponse> PostAsync<TResponse, TRequest>(string url, TRequest editModel,
            string? authToken = null, string? apiKeyValue = null)
        {
            return await RetrieveResponseAsync<TResponse>(HttpMethod.Post, url, GetJsonContent(editModel),
                authToken, apiKeyValue);
        }

        public async Task<TResponse> PutAsync<TResponse, TRequest>(string url, TRequest editModel,
            string? authToken = null, string? apiKeyValue = null)
        {
            return await RetrieveResponseAsync<TResponse>(HttpMethod.Put, url, GetJsonContent(editModel),
                authToken, apiKeyValue);
        }

        public async Task<T> DeleteAsync<T>(string endpointUri, string? authBearerToken = null,
            string? apiKeyValue = null)
        {
            return await RetrieveResponseAsync<T>(HttpMethod.Delete, endpointUri, null, authBearerToken, apiKeyValue);
        }

        private async Task<T?> RetrieveResponseAsync<T>(HttpMethod httpMethod, string endPointUri,
            JsonContent? content = null, string? authBearerToken = null, string? apiKeyValue = null)
        {
            using HttpRequestMessage? request = new(httpMethod, BaseAddress + endPointUri);
            // Each helper leaves the request unchanged for a null or blank value, so GET and
            // DELETE carry no body and anonymous calls carry no Authorization header.
            AddContentIfPresent(request, content);
            AddAuthBearerTokenIfPresent(request, authBearerToken);
            AddApiKeyIfPresent(request, apiKeyValue);
            using HttpResponseMessage? response = await _client.SendAsync(request,
                    HttpCompletionOption.ResponseContentRead, _cancellationToken);
            StatusCode = response.StatusCode;

            // 403 and 503 both surface as a TimeoutException with the same message, before the
            // body is read. Only 503 also records Error.
            if (StatusCode == HttpStatusCode.Forbidden || StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                string toWriteResponse = "This service is not available at this time. Please try again later";
                if (StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    Error = new ApiError((int)HttpStatusCode.ServiceUnavailable, HttpStatusCode.ServiceUnavailable.ToString(), toWriteResponse);
                }
                throw new TimeoutException(toWriteResponse);
            }
            
            var (data, jsonResponse) = DeserializeJsonFromStream<T>(await response.Content.ReadAsStreamAsync());

            // A 401 returns data as parsed, which is default when the body does not parse. Any
            // other non-success code, or a null result, throws a JsonException carrying the body
            // text.
            if (StatusCode != HttpStatusCode.Unauthorized && (data is null || !response.IsSuccessStatusCode))
            {
                throw new JsonException(jsonResponse);
            }

            return data;
        }

        /// <summary>
        /// Does not throw on bad JSON. It returns default plus the body text prefixed by the inner
        /// exception, and the caller decides what that means.
        /// </summary>
        private static (T?, string) DeserializeJsonFromStream<T>(Stream stream)
        {
            string jsonResponse = string.Empty;
           
            T? retval = default;

            using (var reader = new StreamReader(stream))
            {
                jsonResponse = reader.ReadToEnd();
            }

            JsonSerializerOptions? options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };

            try
            {
                retval = JsonSerializer.Deserialize<T>(jsonResponse, options);
            }
            catch (Exception err)
            {
                // InnerException may be null, which leaves only a space before the body. An empty
                // body also ends up here.
                jsonResponse = $"{err.InnerException} {jsonResponse}";
                retval = default;
            }

            return (retval, jsonResponse);
        }

        private static void AddAuthBearerTokenIfPresent(HttpRequestMessage request, string? authBearerToken)
        {
            if (!string.IsNullOrWhiteSpace(authBearerToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authBearerToken);
            }
        }

        private static void AddContentIfPresent(HttpRequestMessage request, JsonContent? content)
        {
            if (content is not null)
            {
                request.Content = content;
            }
        }

        private static void AddApiKeyIfPresent(HttpRequestMessage request, string? apiKeyValue)
        {
            if (!string.IsNullOrWhiteSpace(apiKeyValue))
            {
                request.Headers.Add("X-API-Key", apiKeyValue);
            }
        }

        private static JsonContent? GetJsonContent<T>(T? obj)
        {
            // A null model adds no content, so a POST or PUT with it sends no body.
            if (obj == null) return null;
            return JsonContent.Create(obj);
        }
    }
}
