namespace Elnolin.Plugins.Photobook.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.AccessControl;
    using System.Xml.Linq;
    using Microsoft.Win32;
    using Ellemex.Framework.Wpf;
    using Elnolin.Plugins.Photobook.Properties;

    /// <summary>
    /// This class contains all data that should be sent back to the server on a flash error
    /// </summary>
    internal class FailureInformation
    {
        /// <summary>
        /// Registry path of the Flash Player ActiveX in-process server; its default value holds the
        /// full path of the control's DLL.
        /// </summary>
        private const string FlashPlayerRegistryKey = @"CLSID\{D27CDB6E-AE6D-11cf-96B8-444553540000}\InprocServer32";

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string MediaClipMessage
        {
            // Null is read back as an empty string so the trace output and the XML report never
            // carry a null.
            get { return mediaClipMessage ?? string.Empty; }
            set { mediaClipMessage = value; }
        }
        private string mediaClipMessage;

        /// <summary>
        /// Gets or sets the error details.
        /// </summary>
        public string MediaClipDetails
        {
            get { return mediaClipDetails ?? string.Empty; }
            set { mediaClipDetails = value; }
        }
        private string mediaClipDetails;

        /// <summary>
        /// Gets or sets the application ID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// Gets or sets the OEM ID
        /// </summary>
        public int OemId { get; set; }

        /// <summary>
        /// Gets or sets the application version
        /// </summary>
        public string AppVersion
        {
            get { return appVersion ?? string.Empty; }
            set { appVersion = value; }
        }
        private string appVersion;

        /// <summary>
        /// Gets or sets the flash variables.
        /// </summary>
        public string FlashVars
        {
            get { return flashVars ?? string.Empty; }
            set { flashVars = value; }
        }
        private string flashVars;

        /// <summary>
        /// Gets or sets the flash player version.
        /// </summary>
        public string FlashPlayerVersion
        {
            get { return flashPlayerVersion ?? string.Empty; }
            set { flashPlayerVersion = value; }
        }
        private string flashPlayerVersion;

        /// <summary>
        /// Gets or sets the list of file hashes
        /// </summary>
        public IEnumerable<Fingerprint> Fingerprints
        {
            // Returns an empty sequence when unset, so the report always has a Fingerprints
            // element, possibly with no children.
            get { return fingerprints ?? new Fingerprint[0]; }
            set { fingerprints = value; }
        }
        private IEnumerable<Fingerprint> fingerprints;

        /// <summary>
        /// Gets the os version.
        /// </summary>
        public static string OsVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// Gets a value indicating whether the os is a 64bit os.
        /// </summary>
        public static bool Is64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// Gets the runtime version.
        /// </summary>
        public static string RuntimeVersion
        {
            get { return Environment.Version.ToString(); }
        }

        /// <summary>
        /// Gets or sets the backend version information.
        /// </summary>
        public string BackEndVersionInformation
        {
            get { return backEndVersionInformation ?? string.Empty; }

            set { backEndVersionInformation = value; }
        }
        private string backEndVersionInformation;

        /// <summary>
        /// Collects all information.
        /// </summary>
        public void Collect()
        {
            // These resources are cast to string, so a missing key yields null and AppId stays
            // null.
            AppId = (string)System.Windows.Application.Current.Resources["Nero.Global.ApplicationId"];
            AppVersion = (string)System.Windows.Application.Current.Resources[@"Nero.Global.Version"];
            OemId = Elnolin.Sdk.Helper.LicenseHelper.UsedSerial.GetOEM();
            // Reads the registry, so the version is empty when Flash Player is not registered.
            FlashPlayerVersion = GetFlashPlayerVersion();
        }

        /// <summary>
        /// Send a report request to our servers
        /// </summary>
        public void Send()
        {
            // Tracing runs first and synchronously, so the local log holds the report even when
            // the upload fails or never finishes.
            SendToTrace();
            SendToServer();
        }

        /// <summary>
        /// Sends the data to the server.
        /// </summary>
        private void SendToServer()
        {
            // Using relative instead of absolute path to base on WCF service url
            string errorReportingRelativeUrl = Settings.Default.ErrorReportingRelativeUrl;
            // Resolved against the WebClient BaseAddress, so the report goes to the same host as
            // the photo service.
            var errorReportingUri = new Uri(errorReportingRelativeUrl, UriKind.Relative);
            var webClient = new WebClient { BaseAddress = Settings.Default.ExpandString(Settings.Default.PhotoServiceBaseUrl) };
            webClient.UploadStringCompleted += webClient_UploadStringCompleted;
            // The client itself is passed as user state so the completion handler can dispose it;
            // the call returns before the upload ends.
            webClient.UploadStringAsync(errorReportingUri, "POST", ToXml(), webClient);
        }

        /// <summary>
        /// Webclient_s the upload string completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The instance containing the event data.</param>
        private static void webClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs args)
        {
            // Disposes the client on every path, including cancellation and error; failures are
            // only traced, never rethrown.
            using (var webClient = args.UserState as WebClient)
            {
                if (args.Cancelled)
                {
                    Trace.TraceInformation("Server notification with failure information cancelled.");
                    return;
                }

                if (args.Error != null)
                {
                    Trace.TraceInformation("Server notification with failure information failed. " + args.Error.Message);
                }
            }
        }

        /// <summary>
        /// Converts the object to a xml document.
        /// </summary>
        /// <returns>Xml document.</returns>
        private string ToXml()
        {
            // AppId.ToString throws if AppId is null, which happens when Collect was not called or
            // the resource is missing.
            var xml = new XDocument(
                new XElement("Error",
                    new XElement("Message", MediaClipMessage),
                    new XElement("Details", MediaClipDetails),
                    new XElement("AppId", AppId.ToString(CultureInfo.InvariantCulture)),
                    new XElement("OemId", OemId.ToString(CultureInfo.InvariantCulture)),
                    new XElement("AppVersion", AppVersion),
                    new XElement("FlashVars", FlashVars),
                    new XElement("FlashPlayerVersion", FlashPlayerVersion),
                    new XElement("BackEndVersionInformation", BackEndVersionInformation),
                    new XElement("Fingerprints",
                        from fp in Fingerprints
                        select new XElement("Fingerprint",
                            new XElement("File", fp.File.Name),
                            new XElement("Sha1", fp.HashString))),
                    new XElement("OsVersion", OsVersion),
                    new XElement("Is64Bit", Is64Bit.ToString(CultureInfo.InvariantCulture)),
                    new XElement("RuntimeVersion", RuntimeVersion)));

            return xml.ToString();
        }

        /// <summary>
        /// Sends the data to trace.
        /// </summary>
        private void SendToTrace()
        {
            Trace.TraceInformation("--- MediaClip error ---");
            Trace.TraceInformation("Message={0}", MediaClipMessage);
            Trace.TraceInformation("Details={0}", MediaClipDetails);
            Trace.TraceInformation("AppID={0}", AppId);
            Trace.TraceInformation("OemID={0}", OemId);
            Trace.TraceInformation("AppVersion={0}", AppVersion);
            Trace.TraceInformation("FlashVars={0}", FlashVars);
            Trace.TraceInformation("FlashPlayerVersion={0}", FlashPlayerVersion);
            Trace.TraceInformation("BackendVersionInformation={0}", BackEndVersionInformation);
            Trace.TraceInformation("Fingerprints");
            foreach (var fp in Fingerprints)
            {
                Trace.TraceInformation("  File={0}, Sha1={1}", fp.File.Name, fp.HashString);
            }

            Trace.TraceInformation("OsVersion={0}", Environment.OSVersion.VersionString);
            Trace.TraceInformation("Is64Bit={0}", Environment.Is64BitOperatingSystem);
            Trace.TraceInformation("RuntimeVersion={0}", Environment.Version);
        }

        /// <summary>
        /// Gets the flash player version.
        /// </summary>
        /// <returns>String with the flash player version.</returns>
        private static string GetFlashPlayerVersion()
        {
            // Opened read-only; the key is missing when Flash Player is not registered, and then
            // the result is empty.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(FlashPlayerRegistryKey, RegistryKeyPermissionCheck.Default, RegistryRights.ExecuteKey))
            {
                if (key == null)
                    return string.Empty;

                var path = key.GetValue(null) as string ?? string.Empty;
                if (string.IsNullOrWhiteSpace(path))
                    return string.Empty;

                var version = FileVersionInfo.GetVersionInfo(path);
                return version.FileVersion.Replace(",", ".");
            }
        }
    }
}
