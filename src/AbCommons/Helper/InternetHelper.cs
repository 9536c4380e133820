/*
 * Sends form-encoded parameters over one shared HttpClient, either as a GET query or as a POST
 * body. Each request is cancelled after the timeout, given in milliseconds. On failure GetRequest
 * throws, while PostRequest returns null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AbCommons.Helper
{
    public static class InternetHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        ///     Sends the parameters as a GET query; throws when the request fails
        /// </summary>
        public static async Task<string> GetRequest(string url, Dictionary<string, string> parameters, int timeout)
        {
            // FormUrlEncodedContent percent-encodes names and values, with spaces as plus signs: a
            // parameter a with value "x y" becomes a=x+y.
            var query = await new FormUrlEncodedContent(parameters).ReadAsStringAsync();
            using (var cancel = new CancellationTokenSource(timeout))
            using (var response = await Client.GetAsync(url + "?" + query, cancel.Token))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        ///     Sends the parameters as a form POST; null when the request fails
        /// </summary>
        public static async Task<string> PostRequest(string url, Dictionary<string, string> parameters, int timeout)
        {
            try
            {
                using (var cancel = new CancellationTokenSource(timeout))
                using (var response = await Client.PostAsync(url, new FormUrlEncodedContent(parameters), cancel.Token))
                {
                    // A non-success status also gives null, so callers get the same null for an
                    // HTTP error, a timeout or a network failure.
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
