// Stand-in for the maker's Landeno.Net.Downloader (not to be had): asynchronous downloads through System.Net.WebClient.
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;

namespace Landeno.Net
{
    /// <summary>
    /// Downloads a URL into memory or to a file and reports its progress.
    /// </summary>
    public class Downloader
    {
        /// <summary>
        /// Occurs when a download into memory has completed.
        /// </summary>
        public event DownloadDataCompletedEventHandler DownloadDataCompleted;

        /// <summary>
        /// Occurs when the download progress has changed.
        /// </summary>
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>
        /// Occurs when a download to a file has completed.
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted;

        /// <summary>
        /// Downloads the url into memory; DownloadDataCompleted hands on the result.
        /// </summary>
        public void DownloadStreamAsync(string url)
        {
            WebClient client = CreateClient();
            client.DownloadDataCompleted += DownloadDataCompleted;
            Start(delegate { client.DownloadDataAsync(new Uri(url)); });
        }

        /// <summary>
        /// Downloads the url to the file; DownloadFileCompleted tells when it is done.
        /// </summary>
        public void DownloadAsync(string url, string fileName)
        {
            WebClient client = CreateClient();
            client.DownloadFileCompleted += DownloadFileCompleted;
            Start(delegate { client.DownloadFileAsync(new Uri(url), fileName); });
        }

        private WebClient CreateClient()
        {
            WebClient client = new WebClient();
            client.DownloadProgressChanged += DownloadProgressChanged;
            return client;
        }

        /// <summary>
        /// Starts a download under a synchronization context that runs each event at once,
        /// so that one download's events come in their order, every progress event before the completed one.
        /// </summary>
        private static void Start(ThreadStart start)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new ImmediateSynchronizationContext());
            try
            {
                start();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private class ImmediateSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state)
            {
                callback(state);
            }
        }
    }
}
