using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TigerNutrition
{
    public static class Remote
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// When set (scheme, host and port), requests go to this server in place of the URL's own.
        /// </summary>
        public static string Server { get; set; }

        /// <summary>
        /// GETs the URL and reads its JSON; on any failure the exception is logged and null is
        /// returned, so callers go on with what they have.
        /// </summary>
        public static async Task<T> CallRestAsync<T>(string url) where T : class
        {
            try
            {
                if (Server != null)
                    url = Server + new Uri(url).PathAndQuery;

                return JsonConvert.DeserializeObject<T>(await Client.GetStringAsync(url));
            }
            catch (Exception ex)
            {
                await Analytics.LogAnalytics("Exception", "Remote Error", url + ": " + ex.Message);
                return null;
            }
        }
    }
}
