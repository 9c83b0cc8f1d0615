using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.Wpf;

namespace Elnolin.Plugins.Photobook.Models
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using Properties;

    /// <summary>
    /// Manages a binary file that is required by MediaClip
    /// </summary>
    internal class MediaClipBinary
    {
        private FileInfo localFile;

        /// <summary>
        /// The binaries version info.
        /// </summary>
        public static readonly MediaClipBinary MinVersionsXml = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.MinVersionsXmlPath),
            Settings.Default.ExpandString(Settings.Default.MinVersionsXmlUrl));

        /// <summary>
        /// The Flex SDK framework.
        /// </summary>
        public static readonly MediaClipBinary FlexFrameworkSwz = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.FlexFramework35SwzPath),
            Settings.Default.ExpandString(Settings.Default.FlexFramework35SwzUrl));

        /// <summary>
        /// The Launcher SWF.
        /// </summary>
        public static readonly MediaClipBinary LauncherSwf = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.LauncherSwfPath),
            Settings.Default.ExpandString(Settings.Default.LauncherSwfUrl));

        /// <summary>
        /// The Photobook module SWF.
        /// </summary>
        public static readonly MediaClipBinary PhotobookModuleSwf = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.PhotobookModuleSwfPath),
            Settings.Default.ExpandString(Settings.Default.PhotobookModuleSwfUrl));

        /// <summary>
        /// The Calendar module SWF.
        /// </summary>
        public static readonly MediaClipBinary CalendarModuleSwf = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.CalendarModuleSwfPath),
            Settings.Default.ExpandString(Settings.Default.CalendarModuleSwfUrl));

        /// <summary>
        /// The Greeting Card module SWF.
        /// </summary>
        public static readonly MediaClipBinary GreetingCardModuleSwf = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.GreetingCardModuleSwfPath),
            Settings.Default.ExpandString(Settings.Default.GreetingCardModuleSwfUrl));

        /// <summary>
        /// The version TXT for AMER region.
        /// </summary>
        public static readonly MediaClipBinary AmerVersionTxt = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.AmerVersionTxtPath),
            Settings.Default.ExpandString(Settings.Default.AmerVersionTxtUrl));

        /// <summary>
        /// The version TXT for EMEA region.
        /// </summary>
        public static readonly MediaClipBinary EmeaVersionTxt = new MediaClipBinary(
            Settings.Default.ExpandString(Settings.Default.EmeaVersionTxtPath),
            Settings.Default.ExpandString(Settings.Default.EmeaVersionTxtUrl));

        /// <summary>
        /// EventHandler for download completed event
        /// </summary>
        private event EventHandler<DownloadCompletedEventArgs> DownloadCompleted = (s, e) => { };

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaClipBinary" /> class.
        /// </summary>
        /// <param name="localFile">Local file location. It can contain Environment variables.</param>
        /// <param name="downloadUrl">Url that can be used for downloading the file.</param>
        private MediaClipBinary(string localFile, string downloadUrl)
        {
            LocalFile = new FileInfo(localFile);
            // The URL must be absolute, or construction throws.
            DownloadUrl = new Uri(downloadUrl, UriKind.Absolute);
        }

        /// <summary>
        /// Gets or sets the download URL.
        /// </summary>
        private Uri DownloadUrl { get; set; }

        /// <summary>
        /// Gets or sets the error state.
        /// </summary>
        private Exception ErrorState { get; set; }

        /// <summary>
        /// Gets the local file.
        /// </summary>
        public FileInfo LocalFile
        {
            get
            {
                // Refresh on every read, so Exists and the write time always reflect the file as
                // it is on disk.
                if (localFile != null)
                    localFile.Refresh();

                return localFile;
            }

            private set { localFile = value; }
        }

        /// <summary>
        /// Returns the module file for the given photo product.
        /// </summary>
        /// <param name="product">Photo product.</param>
        /// <returns>FileInfo for the file.</returns>
        public static FileInfo GetModule(Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return PhotobookModuleSwf.LocalFile;

                case Photoproduct.Calendar:
                    return CalendarModuleSwf.LocalFile;

                case Photoproduct.GreetingCard:
                    return GreetingCardModuleSwf.LocalFile;

                default:
                    throw new ArgumentException("Unsupported photo product", "product");
            }
        }

        /// <summary>
        /// Workaround for event not getting unregistered...
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private void self_DownloadCompleted(object sender, DownloadCompletedEventArgs args)
        {
            ErrorState = args.Exception;
            args.WaitHandle.Set();
        }

        /// <summary>
        /// Starts download and waits for it to complete.
        /// </summary>
        public void Download()
        {
            // Using this event only for first blocking operation before potentially concurrent (async) operations to the same instance
            var downloadWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Subscribed for this call only and removed in the finally block, so repeated calls do
            // not stack handlers.
            DownloadCompleted += self_DownloadCompleted;

            NonBlocking.Invoke(() =>
            {
                try
                {
                    BeginDownload(downloadWaitHandle);

                    // Blocks until the response callback fires; every callback path raises
                    // DownloadCompleted, otherwise this wait would never end.
                    downloadWaitHandle.WaitOne();
                    if (ErrorState != null)
                        throw ErrorState; // rethrow exception from async operation
                }
                finally
                {
                    // update reference to file potentially created by download
                    LocalFile.Refresh();

                    // Unregister event
                    DownloadCompleted -= self_DownloadCompleted;
                    downloadWaitHandle.Dispose();
                }
            });
        }

        /// <summary>
        /// Begins the download.
        /// </summary>
        /// <param name="downloadWaitHandle">The download wait handle.</param>
        private void BeginDownload(EventWaitHandle downloadWaitHandle)
        {
            // Sets the protocols for the whole process, not just this request.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            var webRequest = (HttpWebRequest)WebRequest.Create(DownloadUrl);
            // 60 seconds, expressed in milliseconds: 60000.
            webRequest.Timeout = (int)TimeSpan.FromSeconds(60).TotalMilliseconds;

            if (LocalFile.Exists)
                webRequest.IfModifiedSince = LocalFile.SafeLastWriteTimeUtc();

            IAsyncResult asyncResult = webRequest.BeginGetResponse(WebRequest_OnGetResponseCompleted,
                new Tuple<HttpWebRequest, EventWaitHandle>(webRequest, downloadWaitHandle));
            // The timeout does not apply to BeginGetResponse, so the request is aborted when it
            // passes; the callback then ends with a WebException.
            ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle,
                (state, timedOut) => { if (timedOut) webRequest.Abort(); }, null, webRequest.Timeout, true);
        }

        /// <summary>
        /// Webs the request on get response completed.
        /// </summary>
        /// <param name="ar">The result of the asynchronous operation.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void WebRequest_OnGetResponseCompleted(IAsyncResult ar)
        {
            var asyncState = (Tuple<HttpWebRequest, EventWaitHandle>)ar.AsyncState;
            var webRequest = asyncState.Item1;
            var downloadWaitHandle = asyncState.Item2;
            bool isCopying = false;

            try
            {
                using (var webResponse = webRequest.EndGetResponse(ar) as HttpWebResponse)
                {
                    if (webResponse != null && webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // Local file is outdated. Retrieve file from URL and save it.
                        using (Stream webResponseStream = webResponse.GetResponseStream())
                        {
                            if (webResponseStream != null)
                            {
                                if (!ProjectLayout.MediaClipBinariesFolder.Exists)
                                {
                                    ProjectLayout.MediaClipBinariesFolder.Create();
                                }

                                // FileMode.Create truncates any existing copy, so the new content
                                // replaces the old file completely.
                                using (FileStream localFileStream = LocalFile.Open(FileMode.Create))
                                {
                                    isCopying = true;
                                    webResponseStream.CopyTo(localFileStream);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                // this exception typically happens when the HTTP response status code != 200
                using (var webResponse = webException.Response as HttpWebResponse)
                {
                    // File not found
                    if (webResponse != null && webResponse.StatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 removes the local copy, and the download still counts as successful.
                        LocalFile.Delete();
                    }
                    else if (webResponse == null || webResponse.StatusCode != HttpStatusCode.NotModified)
                    {
                        Trace.TraceError("Online update failed for MediaClip binary \"{0}\".", LocalFile.Name);
                        Trace.TraceInformation(webException.ToString());

                        // notify waiting code that download has failed.
                        DownloadCompleted(this, new DownloadCompletedEventArgs { WaitHandle = downloadWaitHandle, Exception = webException });
                        // Return here so that completion is not signalled a second time below.
                        return;
                    }
                }

                // This log entry is not an error because otherwise we should increase the version string of the local file
                Trace.TraceInformation("MediaClip binary \"{0}\" is up-to-date.", this.LocalFile.Name);
                // local and remote files are identical. No download required.
            }
            catch (Exception exception)
            {
                Trace.TraceError("Online update failed for MediaClip binary \"{0}\".", LocalFile.Name);
                Trace.TraceInformation(exception.ToString());

                // A copy cut short would pass for up to date at the next download.
                if (isCopying)
                    LocalFile.Delete();

                DownloadCompleted(this, new DownloadCompletedEventArgs { WaitHandle = downloadWaitHandle, Exception = exception });
                return;
            }

            // notify waiting code that download is complete
            DownloadCompleted(this, new DownloadCompletedEventArgs { WaitHandle = downloadWaitHandle });
        }

        /// <summary>
        /// Event arguments after a download is completed.
        /// </summary>
        private class DownloadCompletedEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the wait handle for pausing the worker thread.
            /// </summary>
            public EventWaitHandle WaitHandle { get; set; }

            /// <summary>
            /// Gets or sets the exception that happened during async operation.
            /// </summary>
            public Exception Exception { get; set; }
        }
    }
}
