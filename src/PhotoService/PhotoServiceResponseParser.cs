/*
 * Reads fields out of the photo service's XML replies by running XPath queries over an
 * XmlDocument. Most methods expect an AssetAndOrderInfo root element in no namespace, while
 * ExtractMissingAssets expects the array format used for serialized string lists. A missing single
 * element yields null, or DateTime.MinValue for the expiration date, and malformed XML makes
 * LoadXml throw XmlException. ExtractPhotoOrderPostParameters returns a fragment whose root suits
 * AddCountryCodeToXmlSnippet, which writes a country code into it.
 */
namespace Elnolin.Plugins.Photobook.PhotoService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    public static class PhotoServiceResponseParser
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "It is just a template")]
        public static string ExtractUploadUrlTemplate(string response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            // retrieve the absolute url template for the binary upload
            var node = xmlResponse.SelectSingleNode("AssetAndOrderInfo/UploadUrl", GetNamespaceManagerForAssetAndOrderInfo(xmlResponse));
            if (node == null)
            {
                return null;
            }

            return node.InnerText;
        }

        /// <summary>
        /// Extracts the key/value pairs of the asset list.
        /// </summary>
        public static IDictionary<string, string> ExtractAssetList(string response)
        {
            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            var namespaceManager = GetNamespaceManagerForAssetAndOrderInfo(xmlResponse);
            var nodes = xmlResponse.SelectNodes("AssetAndOrderInfo/AssetList/KeyValuePair", namespaceManager);

            if (nodes == null)
            {
                return null;
            }

            // No matching pairs give an empty dictionary. A duplicate Key makes ToDictionary throw
            // ArgumentException, and a pair lacking a Key or Value child throws
            // NullReferenceException.
            return nodes.OfType<XmlNode>().ToDictionary(
                node => node.SelectSingleNode("Key", namespaceManager).InnerText,
                node => node.SelectSingleNode("Value", namespaceManager).InnerText);
        }

        public static IEnumerable<string> ExtractMissingAssets(string response)
        {
            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);
            var namespaceManager = new XmlNamespaceManager(xmlResponse.NameTable);
            // Maps the prefix default to the namespace DataContractSerializer uses for arrays, so
            // the query matches ArrayOfstring and string elements in it. XPath needs a prefix here
            // because it does not apply a default namespace.
            namespaceManager.AddNamespace("default", "http://schemas.microsoft.com/2003/10/Serialization/Arrays");

            var nodes = xmlResponse.SelectNodes("default:ArrayOfstring/default:string", namespaceManager);

            if (nodes == null)
            {
                return null;
            }

            // Deferred: InnerText is read only when the caller enumerates the sequence.
            return nodes.OfType<XmlNode>().Select(node => node.InnerText);
        }

        /// <summary>
        /// No namespaces are added, so queries using this manager match only elements without a
        /// namespace.
        /// </summary>
        private static XmlNamespaceManager GetNamespaceManagerForAssetAndOrderInfo(XmlDocument xmlResponse)
        {
            return new XmlNamespaceManager(xmlResponse.NameTable);
        }

        public static DateTime ExtractExpirationDate(string response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            // extract the expiration date
            var node = xmlResponse.SelectSingleNode("AssetAndOrderInfo/Expires", GetNamespaceManagerForAssetAndOrderInfo(xmlResponse));
            // The initial value is discarded because TryParse sets dt either way. A failed parse
            // or a missing element returns DateTime.MinValue, and parsing uses the current
            // culture.
            var dt = DateTime.MaxValue;
            return node != null && DateTime.TryParse(node.InnerText, out dt) ? dt : DateTime.MinValue;
        }

        public static string ExtractPhotoOrderPostParameters(string response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            var node = xmlResponse.SelectSingleNode("AssetAndOrderInfo/PhotoOrderPostParams", GetNamespaceManagerForAssetAndOrderInfo(xmlResponse));
            // OuterXml includes the PhotoOrderPostParams element itself, which is the root
            // AddCountryCodeToXmlSnippet looks for.
            return node != null ? node.OuterXml : null;
        }

        public static string AddCountryCodeToXmlSnippet(string xmlSnippet, string countryCode)
        {
            if (xmlSnippet == null)
            {
                throw new ArgumentNullException("xmlSnippet");
            }

            if (countryCode == null)
            {
                throw new ArgumentNullException("countryCode");
            }

            var xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(xmlSnippet);

            // Without a PhotoOrderPostParams root, the snippet is returned unchanged.
            var node = xmlResponse.SelectSingleNode("PhotoOrderPostParams");
            if (node != null)
            {
                var cntrNode = node.SelectSingleNode("CNTR");
                if (cntrNode == null)
                {
                    cntrNode = node.AppendChild(xmlResponse.CreateElement("CNTR"));
                }

                // Append replaces an existing attribute of the same name, so repeated calls keep a
                // single value attribute. For example, de is stored as DE.
                cntrNode.Attributes.Append(xmlResponse.CreateAttribute("value")).Value = countryCode.ToUpperInvariant();
                xmlSnippet = xmlResponse.InnerXml;
            }

            return xmlSnippet;
        }
    }
}
