/*
 * Sends authenticated JSON requests to an API whose base is ApiAddress, through one shared
 * HttpClient. Every public request method first calls HandleToken, which copies the login
 * manager's current token into the client's default bearer Authorization header. It then sends a
 * GET or POST relative to ApiAddress and deserializes the body with Json.NET. List results are
 * read from a top-level "value" property and counts from "@odata.count". A login or token restore,
 * and setting ApiAddress, must come before any request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Common;
using ModernHttpClient;
using WelteRo.ApiAccess.Auth;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace WelteRo.ApiAccess
{
    public class WelteRoClient
    {
        /// <summary>
        /// Created lazily by Instance; the private constructor keeps other code from making more.
        /// </summary>
        private static WelteRoClient instance;
        private LoginManager loginManager;
        private HttpClient client;

        /// <summary>
        /// Built on first read, so ApiAddress, LoginAddress and login state are shared by every
        /// caller of this property.
        /// </summary>
        public static WelteRoClient Instance {
            get {
                if (instance == null)
                    instance = new WelteRoClient();
                return instance;
            }
        }

        /// <summary>
        /// E.g.: https://www.mzoneweb.net/_api
        /// </summary>
        public string ApiAddress { get; set; }

        /// <summary>
        /// E.g.: https://www.mzoneweb.net/_security
        /// </summary>
        public string LoginAddress { get; set; }

        private WelteRoClient()
        {
            // One client with a 30 second timeout serves all requests, so the header set by
            // HandleToken applies to every later call.
            client = new HttpClient(new NativeMessageHandler() {Timeout = TimeSpan.FromSeconds(30)});
            loginManager = new LoginManager();
        }

        public async Task Login(string userName, string password)
        {
            await loginManager.Login(userName, password);
        }

        public async Task Login(string savedJsonTokenResponse)
        {
            await loginManager.InitFromTokenResponseJson(savedJsonTokenResponse);
        }

        /// <summary>
        /// Only stops the login manager's refresh task; the Authorization header already on the
        /// client is left unchanged.
        /// </summary>
        public Task Logout()
        {
            loginManager.StopTokenRefreshTask();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives the token response JSON that Login(string) accepts later to restore a session
        /// without a password.
        /// </summary>
        public async Task<string> GetCurrentTokenResponseJson()
        {
            return await loginManager.GetCurrentTokenResponseJsonAsync();
        }

        public async Task<T> GetSingle<T>(string url)
        {
            await HandleToken();
            Console.WriteLine(url);
            var jsonString = await GetResponseString(url);
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        /// <summary>
        /// Also returns the raw response text, so a caller can keep it alongside the typed object.
        /// </summary>
        public async Task<(T, string)> GetSingleWithJson<T>(string url)
        {
            await HandleToken();
            Console.WriteLine(url);
            var jsonString = await GetResponseString(url);
            return (JsonConvert.DeserializeObject<T>(jsonString), jsonString);
        }

        public async Task<List<T>> GetList<T>(string url)
        {
            await HandleToken();
            Console.WriteLine(url);
            var jsonString = await GetResponseString(url);
            // Needs a top-level object with a "value" key; without one the indexer yields null and
            // ToString throws. A JSON null value gives an empty string, so null is returned rather
            // than an empty list.
            var objectString = JObject.Parse(jsonString)["value"].ToString();
            return String.IsNullOrWhiteSpace(objectString)
                ? null
                : JsonConvert.DeserializeObject<List<T>>(objectString);
        }

        /// <summary>
        /// With paramName the param is wrapped: paramName "ids" and a list [1,2] give
        /// {"ids":[1,2]}. Without it the whole object is serialized with camelCase names. The
        /// wrapped path uses default serialization, so its property names keep their declared
        /// casing.
        /// </summary>
        private string GetParamStringFromObject<TParam>(TParam param, string paramName = null)
        {
            string jsonString = null;
            if (param == null)
                return "{}";
            if (paramName != null) {
                var paramObj = new JObject();
                if (Helpers.ObjectIsList(param))
                    paramObj.Add(paramName, JArray.FromObject(param));
                else
                    paramObj.Add(paramName, JToken.FromObject(param));
                jsonString = paramObj.ToString();
            }
            else {
                jsonString = JsonConvert.SerializeObject(param,
                    new JsonSerializerSettings() {ContractResolver = new CamelCasePropertyNamesContractResolver()});
            }

            Console.WriteLine("Param String: " + jsonString);
            return jsonString;
        }
        
        /// <summary>
        /// Passes a null param, so the posted body is "{}".
        /// </summary>
        public async Task<TReturn> PostGetSingle<TReturn>(string url)
        {
            return await PostGetSingle<object, TReturn>(url, null);
        }

        public async Task<TReturn> PostGetSingle<TParam, TReturn>(string url, TParam param, string paramName = null)
        {
            await HandleToken();
            Console.WriteLine(url);
            var paramJson = GetParamStringFromObject(param, paramName);
            var content = new StringContent(paramJson, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(ApiAddress + "/" + url, content);
            if (!response.IsSuccessStatusCode)
            {
                // Unlike the other failures, this message includes the response body and the full
                // address.
                var error = await response.Content.ReadAsStringAsync();
                throw new Exception($"Error calling {ApiAddress}/{url}, error code: {response.StatusCode}; {error}");
            }

            return JsonConvert.DeserializeObject<TReturn>(await response.Content.ReadAsStringAsync());
        }

        public async Task<List<TReturn>> PostGetList<TParam, TReturn>(string url, TParam param, string paramName = null)
        {
            await HandleToken();
            Console.WriteLine(url);
            var paramJson = GetParamStringFromObject(param, paramName);
            var content = new StringContent(paramJson, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(ApiAddress + "/" + url, content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"Error calling {url}, error code: {response.StatusCode}");
            }

            // Same "value" handling as GetList, with the same null result for an empty value.
            var objstring = JObject.Parse(await response.Content.ReadAsStringAsync())["value"].ToString();
            return String.IsNullOrWhiteSpace(objstring) ? null : JsonConvert.DeserializeObject<List<TReturn>>(objstring);
        }
        
        /// <summary>
        /// Appends "&amp;$top=" and "&amp;$skip=", so url must already hold a query string. With
        /// pageSize 100 and 250 items, pages of 100, 100 and 50 arrive, and the short page stops
        /// the loop. With exactly 200 items, a third request returns nothing and ends it.
        /// </summary>
        public async Task<List<T>> GetListViaPaging<T>(string url, int pageSize = 100)
        {
            int take = pageSize;
            int skip = 0;
            bool keepGoing = true;
            List<T> allEntities = new List<T>();

            while (keepGoing)
            {
                // Each page goes through GetList, so the token is fetched again per page.
                var newEntities = await Instance.GetList<T>($"{url}&$top={take}&$skip={skip}");

                if (newEntities != null && newEntities.Count > 0)
                {
                    allEntities.AddRange(newEntities);
                    keepGoing = (newEntities.Count == take);
                }
                else
                {
                    keepGoing = false;
                }

                skip += take;
            }

            return allEntities;
        }

        public async Task<long> GetCountOnly(string url)
        {
            await HandleToken();
            Console.WriteLine(url);
            var jsonString = await GetResponseString(url);
            var count = JObject.Parse(jsonString)["@odata.count"];
            // A response without "@odata.count" yields 0 rather than an error.
            return count != null ? Convert.ToInt64(count) : 0;
        }

        private async Task<string> GetResponseString(string url)
        {
            // Joined with a slash, so url is expected without a leading one.
            var finalUrl = ApiAddress + "/" + url;
            var response = await client.GetAsync(finalUrl);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"Error calling {url}, error code: {response.StatusCode}");
            }

            return await response.Content.ReadAsStringAsync();
        }

        private async Task HandleToken()
        {
            // Fetched before every request, so a token renewed by the login manager is picked up
            // on the next call.
            var token = await loginManager.GetCurrentTokenAsync();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }
}
