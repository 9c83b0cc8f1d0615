/*
 * Decides whether the running program meets the minimum version that an XML file lists for this
 * application's ID, returning true when the entry assembly's file version is equal or higher.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Elnolin.Plugins.Photobook.Models
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Checks the application version against the minimum versions file.
    /// </summary>
    internal static class MinVersionsXmlParser
    {
        private const string ClientElementName = "Client";
        private const string AppIdAttributeName = "appId";
        private const string MinVersionAttributeName = "minversion";

        /// <summary>
        /// Parses the specified file for the minimum versions.
        /// </summary>
        /// <param name="file">The file.</param>
        public static bool Parse(FileSystemInfo file)
        {
            var appId = System.Windows.Application.Current.Resources["Nero.Global.ApplicationId"];

            var xdoc = XDocument.Load(file.FullName);
            var items = xdoc.Descendants(ClientElementName)
                            .Select(element => new
                                    {
                                        AppIdAttribute = element.Attribute(AppIdAttributeName),
                                        MinVersionAttribute = element.Attribute(MinVersionAttributeName)
                                    })
                            .Select(item => new
                            {
                                AppId = item.AppIdAttribute != null ? item.AppIdAttribute.Value : (0).ToString(CultureInfo.InvariantCulture),
                                MinVersion = item.MinVersionAttribute != null ? item.MinVersionAttribute.Value : "0.0.0.0",
                            });

            // When several Client elements match, the last wins, so minimums 2.0 then 1.5 give
            // 1.5; with no match any version passes. The resource is compared with object Equals,
            // so it must be a string to match.
            var minVersion = items
                .Where(item => appId.Equals(item.AppId))
                .Select(item => new Version(item.MinVersion))
                .LastOrDefault() ?? new Version("0.0.0.0");

            // Get the current version
            var attribute = (AssemblyFileVersionAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false).First();
            var currentVersion = new Version(attribute.Version);

            // Compare current version to required version
            return currentVersion >= minVersion;
        }
    }
}
