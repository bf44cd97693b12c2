/*
 * Wraps a JSON web API at a base address that is read once from the environment. Each public
 * method builds a URL of the form base/control/action, with an optional URL-encoded query string.
 * It then sends a GET, or a POST with a JSON body, through a new HttpClient and uses Json.NET to
 * turn the response into one object, a List or an ObservableCollection. No state is shared between
 * calls except the base address, so the methods can be called in any order. Non-success status
 * codes become exceptions from EnsureSuccessStatusCode, and every method passes exceptions on to
 * its caller.
 */
namespace DravaRex.Services
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// Holds no instance fields, so a new ApiService per call site, as the rating popup creates,
    /// behaves the same as a shared one.
    /// </summary>
    public class ApiService

    {
        /// <summary>
        /// Set once when the type is first used: the DRAVAREX_API environment variable wins,
        /// otherwise the built-in default applies. Every method adds a slash after this value, so a
        /// value that ends in a slash gives a double slash in the URL.
        /// </summary>
        private static readonly string apiAddress = Environment.GetEnvironmentVariable("DRAVAREX_API") ?? "http://app.service-host.example/api";

        

        /// <summary>
        /// Get method to return List with POST Request
        /// </summary>
       public async Task<List<T>> GetListWithPost<T, T1>(T1 data, string control, string action)
        {
            // Serializes data of type T1 as a UTF-8 JSON body and POSTs it to base/control/action
            // with no query string. It expects a JSON array back, which becomes a List<T>.
            try
            {
                var httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);

                var respone = await httpClient.PostAsync(url, content);
                // Throws HttpRequestException for any non-2xx status before the body is read, so
                // an error response body is never deserialized.
                respone.EnsureSuccessStatusCode();
                var jsonString = await respone.Content.ReadAsStringAsync();

                // A response body of JSON null gives null here, not an empty list.
                return JsonConvert.DeserializeObject<List<T>>(jsonString);
            }
            catch(Exception _Ex)
            {               
                // Rethrows with the original stack trace, so the caller deals with every failure.
                throw;
            }

        }

        /// <summary>
        /// Same POST with a JSON body as GetListWithPost, except that data is a list and the
        /// dictionary d is added as a query string. The result becomes an
        /// ObservableCollection&lt;T&gt;.
        /// </summary>
        public async Task<ObservableCollection<T>> GetListWithPostWithParameters<T, T1>(List<T1> data, Dictionary<string, string> d, string control, string action)
        {
            var httpClient = new HttpClient();
            HttpResponseMessage respone = null;
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            StringBuilder parameters = new StringBuilder()
                .Append("?");

            // Copies d before removing TimeStamp, so the caller's dictionary stays unchanged. d
            // must not be null, because copying null throws ArgumentNullException.
            d = new Dictionary<string, string>(d);
            // TimeStamp is never sent. If it was the only entry, the count drops to zero and the
            // URL gets no query string.
            d.Remove("TimeStamp");
            if (d.Count > 0)
            {
                // Keys are unique, so comparing against the last key matches exactly one entry,
                // the final one, which is written without a trailing ampersand.
                var lastItem = d.ElementAt(d.Count - 1);

                foreach (KeyValuePair<string, string> item in d)
                {
                    if (item.Key != lastItem.Key)
                    {
                        // Only values are URL-encoded; keys go in as given. For example, {a: "1",
                        // b: "x y"} builds ?a=1&b=x+y, because WebUtility.UrlEncode turns a space
                        // into a plus.
                        parameters
                         .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value))
                         .Append("&");
                    }
                    else
                    {
                        parameters
                        .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value));
                    }

                }

                var url = string.Format("{0}/{1}/{2}{3}", apiAddress, control, action, parameters);
                respone = await httpClient.PostAsync(url, content);
            }
            else
            {
                // With no parameters left, the URL has no question mark at all.
                var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
                respone = await httpClient.PostAsync(url, content);
            }

            
            respone.EnsureSuccessStatusCode();
            var jsonString = await respone.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<ObservableCollection<T>>(jsonString);

        }

        /// <summary>
        /// Single-object version of GetListWithPost: the JSON response goes straight into T, which
        /// can be a scalar. The rating popup uses it with bool.
        /// </summary>
        public async Task<T> GetOneWithPost<T, T1>(T1 data, string control, string action)
        {
            var httpClient = new HttpClient();
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);

            var respone = await httpClient.PostAsync(url, content);
            respone.EnsureSuccessStatusCode();
            var jsonString = await respone.Content.ReadAsStringAsync();
            

            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        /// <summary>
        /// Sends a GET with the dictionary as the query string, built the same way as in
        /// GetListWithPostWithParameters, and turns the body into one T.
        /// </summary>
        public async Task<T> GetOne<T>(Dictionary<string, string> data, string control, string action)
        {
            var httpClient = new HttpClient();
            HttpResponseMessage respone = null;
            StringBuilder parameters = new StringBuilder()
                .Append("?");
                // Checking for null first means a null dictionary is treated like an empty one
                // instead of throwing, and gives a bare base/control/action URL.
                if (data != null && data.Count > 0)
                {
                    var lastItem = data.ElementAt(data.Count - 1);
                   
                    foreach (KeyValuePair<string, string> item in data)
                    {
                        if (item.Key != lastItem.Key)
                        {
                            parameters
                             .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value))
                             .Append("&");
                        }
                        else
                        {
                            parameters
                            .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }

                    }

                    var url = string.Format("{0}/{1}/{2}{3}", apiAddress, control, action, parameters);
                        respone = await httpClient.GetAsync(url);
                    } else {
                        var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
                        respone = await httpClient.GetAsync(url);
                    }

            respone.EnsureSuccessStatusCode();
            var jsonString = await respone.Content.ReadAsStringAsync();


            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        /// <summary>
        /// Same GET and query rules as GetOne, but the body must be a JSON array, which becomes an
        /// ObservableCollection&lt;T&gt;. Here control and action come before the dictionary.
        /// </summary>
        public async Task<ObservableCollection<T>> GetListO<T>(string control, string action, Dictionary<string, string> data)
        {
            try
            {
                var httpClient = new HttpClient();
                HttpResponseMessage respone = null;
                StringBuilder parameters = new StringBuilder()
                    .Append("?");
                if (data != null && data.Count > 0)
                {
                    var lastItem = data.ElementAt(data.Count - 1);

                    foreach (KeyValuePair<string, string> item in data)
                    {
                        if (item.Key != lastItem.Key)
                        {
                            parameters
                             .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value))
                             .Append("&");
                        }
                        else
                        {
                            parameters
                            .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }

                    }

                    var url = string.Format("{0}/{1}/{2}{3}", apiAddress, control, action, parameters);
                    respone = await httpClient.GetAsync(url);
                }
                else
                {
                    var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
                    respone = await httpClient.GetAsync(url);
                }

                respone.EnsureSuccessStatusCode();
                var jsonString = await respone.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<ObservableCollection<T>>(jsonString);
            }
            catch(Exception _Ex)
            {
                throw;
            }
        }

        /// <summary>
        /// List&lt;T&gt; version of GetListO. action defaults to an empty string, which leaves a
        /// trailing slash: GetList&lt;T&gt;("items") requests base/items/. A null data argument
        /// means no query string.
        /// </summary>
        public async Task<List<T>> GetList<T>(string control, string action = "", Dictionary<string, string> data = null)
        {
            try
            {
                var httpClient = new HttpClient();
                HttpResponseMessage respone = null;
                StringBuilder parameters = new StringBuilder()
                    .Append("?");
                if (data != null && data.Count > 0)
                {
                    var lastItem = data.ElementAt(data.Count - 1);

                    foreach (KeyValuePair<string, string> item in data)
                    {
                        if (item.Key != lastItem.Key)
                        {
                            parameters
                             .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value))
                             .Append("&");
                        }
                        else
                        {
                            parameters
                            .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }

                    }

                    var url = string.Format("{0}/{1}/{2}{3}", apiAddress, control, action, parameters);
                    respone = await httpClient.GetAsync(url);
                }
                else
                {
                    var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
                    respone = await httpClient.GetAsync(url);
                }

                respone.EnsureSuccessStatusCode();
                var jsonString = await respone.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<List<T>>(jsonString);
            }
            catch (Exception _Ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Plain GET with no query parameters that returns the JSON array as a List&lt;T&gt;. It
        /// gives the same result as GetList with a null dictionary.
        /// </summary>
        public async Task<List<T>> GetLists<T>(string control, string action)
        {
            var httpClient = new HttpClient();
            var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
            var respone = await httpClient.GetAsync(url);

            respone.EnsureSuccessStatusCode();
            var jsonString = await respone.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<List<T>>(jsonString);               
        }


        /// <summary>
        /// Uses the same GET and query-string rules as GetOne, but the body must be a JSON array
        /// and only its first element is returned.
        /// </summary>
        public async Task<T> GetOneFild<T>(string control, string action, Dictionary<string, string> data)
        {
            var httpClient = new HttpClient();
            HttpResponseMessage respone = null;
            StringBuilder parameters = new StringBuilder()
                .Append("?");
                if (data != null && data.Count > 0)
                {
                    var lastItem = data.ElementAt(data.Count - 1);

                    foreach (KeyValuePair<string, string> item in data)
                    {
                        if (item.Key != lastItem.Key)
                        {
                            parameters
                             .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value))
                             .Append("&");
                        }
                        else
                        {
                            parameters
                            .Append(item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }

                    }

                    var url = string.Format("{0}/{1}/{2}{3}", apiAddress, control, action, parameters);
                        respone = await httpClient.GetAsync(url);
                    } else {
                        var url = string.Format("{0}/{1}/{2}", apiAddress, control, action);
                        respone = await httpClient.GetAsync(url);
                    }

            respone.EnsureSuccessStatusCode();
            var jsonString = await respone.Content.ReadAsStringAsync();


            // If the array is empty, or the body is JSON null (which becomes an empty list), the
            // result is default(T) instead of an exception: null for reference types, 0 or false
            // for value types.
            return (JsonConvert.DeserializeObject<List<T>>(jsonString) ?? new List<T>()).FirstOrDefault();                                            
        }


       

    }

}
