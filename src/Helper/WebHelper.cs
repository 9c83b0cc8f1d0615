/*
 * Extension methods for web calls. They send an HttpWebRequest with an optional body stream, read
 * a whole response as a string, summarize the HTTP status of a WebException, and classify
 * exceptions as web-request failures.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Security;

namespace Elnolin.Plugins.Photobook.Helper
{
    internal static class WebHelper
    {
        public static string ToReport(this WebException exception)
        {
            // Stays empty when the exception carries no HTTP response, as with a failed
            // connection.
            string report = String.Empty;

            var response = exception.Response as HttpWebResponse;
            if (response != null)
            {
                report += "Status: " + response.StatusCode.ToString();
                report += ("Description:\n" + response.StatusDescription);
            }

            return report;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static bool IsWebRequestException(this Exception ex)
        {
            return ex is WebException || ex is SecurityException;
        }

        public static WebResponse GetResponse(this HttpWebRequest request, Stream body = null)
        {
            // GET requests are sent without a body. Other methods read body, which they
            // dereference, in chunks of 16384 bytes into the request stream until Read returns 0.
            // That final zero-length write adds nothing.
            if (request.Method == WebRequestMethods.Http.Get)
                return request.GetResponse();

            using (Stream requestBody = request.GetRequestStream())
            {
                byte[] buffer = new byte[16384];
                int length = 0;

                do
                {
                    length = body.Read(buffer, 0, buffer.Length);
                    requestBody.Write(buffer, 0, length);
                } while (length > 0);
            }

            return request.GetResponse();
        }

        public static string GetContent(this WebResponse response)
        {
            string content = String.Empty;
            // The response is disposed after reading, so the caller cannot use it again.
            using (response)
            {
                using (StreamReader sreader = new StreamReader(response.GetResponseStream()))
                {
                    content = sreader.ReadToEnd();
                }
            }

            return content;
        }
    }
}
