// Stand-in for the maker's Landeno.Net.Connection (not to be had): answers whether a URL can be reached over HTTP.
using System;
using System.Net;

namespace Landeno.Net
{
    /// <summary>
    /// Connection checks.
    /// </summary>
    public static class Connection
    {
        /// <summary>
        /// True when an HTTP request to the url is answered with a success status.
        /// </summary>
        public static bool IsAvailable(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
