using System.IO;
using System.Windows;
using System.Xml.Linq;

namespace Elnolin.Plugins.Photobook.Helper
{
    /// <summary>
    /// Helper to encapsulate some functionality to Xml helpers
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Reads the xml file at the specified path and parses this.
        /// <param name="resourceUri">Storage location of xml data.</param>
        /// <returns>Returns the parsed xml</returns>
        /// </summary>
        public static XDocument ReadXmlFromResources(System.Uri resourceUri)
        {

            var info = Application.GetResourceStream(resourceUri);
            // A missing resource yields an empty document rather than an exception.
            if(info == null)
            { 
                return new XDocument();
            }
            using (StreamReader reader = new StreamReader(info.Stream))
            {
                return XDocument.Parse(reader.ReadToEnd());
            }
            
        }
    }
}
