/*
 * Wraps the photo service's HTTP endpoints in blocking calls that fetch order and asset
 * information, list missing assets, delete an order, fetch a default project XML and upload asset
 * bytes. Every request URI except the upload URL is built by resolving a relative path against
 * baseUrl, and each call first forces TLS 1.2 for the whole process. Failed reads are traced and
 * returned as an empty string or null instead of thrown, so callers must treat those values as
 * failure, while UploadAsset rethrows. The only shared state is uploadRequest, which lets
 * CancelUpload abort an upload in progress.
 */
namespace Elnolin.Plugins.Photobook.PhotoService {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using Helper;

    using Ellemex.Framework.MediaLibrary.Helper;

    public class PhotoServiceProxy
    {
        /// <summary>
        /// ExpandString replaces placeholders such as {PhotoServicesHostUrl} with other settings'
        /// values, so the default becomes the host URL followed by /PhotoService/. The trailing
        /// slash matters: resolving a relative path like orders/42 against it keeps the
        /// /PhotoService/ segment, while without the slash that last segment would be replaced.
        /// </summary>
        private readonly Uri baseUrl = new Uri(Properties.Settings.Default.ExpandString(Properties.Settings.Default.PhotoServiceBaseUrl));

        /// <summary>
        /// Request of the upload in progress, or null; UploadAsset writes it and CancelUpload reads
        /// it.
        /// </summary>
        private HttpWebRequest uploadRequest;

        /// <summary>
        /// Takes the region code from regionInfo and delegates to the string overload.
        /// </summary>
        public string GetAssetListAndOrderInfo(string orderId, ExtendedRegionInfo regionInfo, string languageCode)
        {
            if (regionInfo == null)
            {
                throw new ArgumentNullException("regionInfo");
            }

            return GetAssetListAndOrderInfo(orderId, regionInfo.TwoLetterIsoRegionName, languageCode);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string GetAssetListAndOrderInfo(string orderId, string twoLetterIsoRegionName, string languageCode)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException("orderId");
            }

            if (twoLetterIsoRegionName == null)
            {
                throw new ArgumentNullException("twoLetterIsoRegionName");
            }

            if (languageCode == null)
            {
                throw new ArgumentNullException("languageCode");
            }

            // Example: order 42, region DE and language de give orders/42/DE/de. A string that is
            // not a valid relative URI throws UriFormatException here, before the try block, so it
            // reaches the caller.
            var relativePath = String.Format(CultureInfo.InvariantCulture, 
                "orders/{0}/{1}/{2}", orderId, twoLetterIsoRegionName, languageCode);

            var requestUri = new Uri(baseUrl, new Uri(relativePath, UriKind.Relative));
            // SecurityProtocol is process-wide, so this also applies to every later request made
            // anywhere in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = WebRequest.Create(requestUri) as HttpWebRequest;
            try
            {
                return WebHelper.GetContent(WebHelper.GetResponse(webRequest));
            }
            catch (Exception ex)
            {
                // Any exception ends here, not only WebException. The caller gets an empty string
                // instead of XML, and passing that to the parser would make LoadXml throw.
                var webException = ex as WebException;
                Trace.TraceError(webException != null ? webException.ToReport() : ex.ToString());
                MHStackTrace.Instance.Trace(ex);
                return String.Empty;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void CancelUpload()
        {
            try
            {
                // Copied to a local first because UploadAsset may set the field to null between
                // the check and the Abort call. The aborted upload then fails inside UploadAsset,
                // which traces and rethrows the exception.
                var request = this.uploadRequest;
                if (request != null)
                    request.Abort();
            }
            catch (Exception e)
            {
                // Errors from Abort are only traced, so cancelling never throws to the caller.
                MHStackTrace.Instance.Trace(e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "GetContent ")]
        public void UploadAsset(Uri uploadUrl, Stream assetData)
        {
            if (uploadUrl == null)
            {
                throw new ArgumentNullException("uploadUrl");
            }

            if (assetData == null)
            {
                throw new ArgumentNullException("assetData");
            }

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = WebRequest.Create(uploadUrl) as HttpWebRequest;

            // Reading Length needs a stream that supports it; otherwise this throws before any
            // request is sent.
            webRequest.ContentLength = assetData.Length;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/octet-stream";
            if (webRequest.ServicePoint != null)
            {
                // Sends the body at once instead of waiting for a 100-Continue reply. The
                // ServicePoint is shared by requests to the same host.
                webRequest.ServicePoint.Expect100Continue = false;
            }

            // Size is rounded up to whole kilobytes. For 2500 bytes, (2500 + 1023) / 1024 = 3, so
            // the timeout is 63 seconds, or 63000 ms. An empty stream gets the base 60 seconds.
            var sizeInKByte = (assetData.Length + 1024 - 1) / 1024;
            webRequest.Timeout = (int)TimeSpan.FromSeconds(60 + sizeInKByte).TotalMilliseconds;

            try
            {
                // Set before the blocking call so CancelUpload can reach the request while the
                // body is sent or the reply awaited. The finally block clears it when the call
                // fails.
                this.uploadRequest = webRequest;
                var response = WebHelper.GetResponse(webRequest, assetData);
                this.uploadRequest = null;

                var content = WebHelper.GetContent(response);

                // if the upload is successful the server response is an empty string
                if (content != String.Empty)
                {
                    // A non-empty reply fails the upload as a WebException, traced below and
                    // passed on to the caller.
                    throw new WebException("Upload error");
                }
            }
            catch (Exception e)
            {
                // Every failure, including the empty-reply check and an abort, is traced and then
                // rethrown unchanged.
                MHStackTrace.Instance.Trace(e);
                throw;
            }
            finally
            {
                this.uploadRequest = null;
            }
        }

        public IEnumerable<string> GetMissingAssets(string orderId)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException("orderId");
            }

            var relativePath = String.Format(CultureInfo.InvariantCulture, "assets/missing/{0}", orderId);
            var requestUri = new Uri(this.baseUrl, new Uri(relativePath, UriKind.Relative));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = WebRequest.Create(requestUri) as HttpWebRequest;
            webRequest.Method = "GET";

            try
            {
                var response = WebHelper.GetResponse(webRequest);
                var content = WebHelper.GetContent(response);
                // The node list is selected here, but the Select over it runs only when the caller
                // enumerates. An XmlException from a malformed reply is not caught and reaches the
                // caller.
                return PhotoServiceResponseParser.ExtractMissingAssets(content);
            }
            catch (WebException e)
            {
                // Response is null when no HTTP reply arrived, for example after a timeout. Only
                // the message is logged in that case.
                if (e.Response != null)
                {
                    Trace.TraceInformation("Status: {0}", ((HttpWebResponse)e.Response).StatusCode);
                    Trace.TraceInformation("Description:\n{0}", ((HttpWebResponse)e.Response).StatusDescription);
                }
                else
                {
                    Trace.TraceInformation("Description:\n{0}", e.Message);
                }

                MHStackTrace.Instance.Trace(e);
                // Null, not an empty sequence, marks a failed request.
                return null;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public void DeleteOrder(string orderId)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException("orderId");
            }

            var relativePath = String.Format(CultureInfo.InvariantCulture, "orders/{0}", orderId);
            var requestUri = new Uri(this.baseUrl, new Uri(relativePath, UriKind.Relative));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = WebRequest.Create(requestUri) as HttpWebRequest;
            webRequest.Method = "DELETE";

            try
            {
                var response = webRequest.GetResponse();
                var content = WebHelper.GetContent(response);

                // if the deletion is successful the server response is an empty string
                if (content != String.Empty)
                {
                    // Thrown inside the try, so the catch below logs it too. A failed deletion is
                    // therefore never reported to the caller; only exceptions other than
                    // WebException escape.
                    throw new WebException("order delete error");
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    Trace.TraceInformation("Status: {0}", ((HttpWebResponse)e.Response).StatusCode);
                    Trace.TraceInformation("Description:\n{0}", ((HttpWebResponse)e.Response).StatusDescription);
                }
                else
                {
                    Trace.TraceInformation("Description:\n{0}", e.Message);
                }

                MHStackTrace.Instance.Trace(e);
            }
        }

        public string GetDefaultProjectXml(string countryCode)
        {
            if (countryCode == null)
            {
                throw new ArgumentNullException("countryCode");
            }

            var relativePath = String.Format(CultureInfo.InvariantCulture, "projects/default/{0}", countryCode);
            var requestUri = new Uri(this.baseUrl, new Uri(relativePath, UriKind.Relative));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = WebRequest.Create(requestUri) as HttpWebRequest;
            webRequest.Method = "GET";

            try
            {
                var response = WebHelper.GetResponse(webRequest);
                return WebHelper.GetContent(response);
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    Trace.TraceInformation("Status: {0}", ((HttpWebResponse)e.Response).StatusCode);
                    Trace.TraceInformation("Description:\n{0}", ((HttpWebResponse)e.Response).StatusDescription);
                }
                else
                {
                    Trace.TraceInformation("Description:\n{0}", e.Message);
                }

                MHStackTrace.Instance.Trace(e);
                // An empty string stands for a failed request.
                return String.Empty;
            }
        }
    }
}
