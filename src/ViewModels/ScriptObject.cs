/*
 * Bridges calls from a hosted web page, exposed as COM-visible, to
 * PhotobookProductSelectionViewModel. Each callback traces its raw arguments and checks them
 * against the supported countries, the Photoproduct enum or the allowed URI schemes. It then
 * persists the region, starts product creation or opens an address. A rejected country or product
 * type switches the view model to offline.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    [ComVisible(true)]
    public class ScriptObject
    {
        private readonly PhotobookProductSelectionViewModel viewModel;

        public ScriptObject(PhotobookProductSelectionViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void OnCountrySelected(string countryCode)
        {
            Trace.TraceInformation("OnCountrySelected called by webpage with countryCode=\"{0}\".", countryCode);

            var validCountryCode = SanitizeCountryCode(countryCode);
            // Any country the sanitizer rejects, including null, sets the view model offline
            // instead of being persisted.
            if (string.IsNullOrEmpty(validCountryCode))
            {
                this.viewModel.IsOffline = true;
            }
            else
            {
                CountryHelpers.PersistRegion(validCountryCode);
                Trace.TraceInformation("OnCountrySelected has saved region \"{0}\" successfully.", validCountryCode);
            }
        }

        private static string SanitizeCountryCode(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode))
            {
                return null;
            }

            // A valid country values contains 2 (ASCII) characters.
            if (countryCode.Length != 2)
            {
                return null;
            }

            // Normalization runs only after the length check, so an input such as "DEU" returns
            // null before any lookup.
            countryCode = CountryHelpers.NormalizeTwoLetterIsoRegionName(countryCode);

            // Enumerable.Contains compares strings ordinally, so the normalized code must match a
            // supported country's TwoLetterIsoRegionName exactly.
            var allowedCountries = CountryHelpers.GetSupportedCountries().Select(x => x.TwoLetterIsoRegionName);

            return allowedCountries.Contains(countryCode) ? countryCode : null;
        }

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#", Justification = "URL path with placeholder. Name defined by MediaClip.")]
        public void OnProductSelected(int productType, string productId, string themeUrl)
        {
            Trace.TraceInformation("OnProductSelected called by webpage with productType=\"{0}\", productId=\"{1}\", themeUrl=\"{2}\".", productType, productId, themeUrl);

            var validProductType = SanitizeProductType(productType);

            // Only a defined product type starts creation; productId and themeUrl are passed on as
            // given.
            if (validProductType.HasValue)
            {
                this.viewModel.CreatePhotoproduct(validProductType.Value, productId, themeUrl);
                Trace.TraceInformation("OnProductSelected triggered creation of \"{0}\" successfully.", validProductType);
            }
            else
            {
                this.viewModel.IsOffline = true;
            }
        }

        private static Photoproduct? SanitizeProductType(int productType)
        {
            // IsDefined checks the exact value, so any integer not declared in Photoproduct, such
            // as a combination of values, gives null.
            return Enum.IsDefined(typeof(Photoproduct), productType) ? (Photoproduct)productType : default(Photoproduct?);
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "URI", Justification = "Defined in spec.")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#", Justification = "Type restricted by webpage interop.")]
        public void OpenURI(string url)
        {
            Trace.TraceInformation("OpenURI called by webpage with url=\"{0}\".", url);

            Uri uri;
            // A null url throws ArgumentNullException, which the ArgumentException clause catches;
            // a malformed one throws UriFormatException.
            try
            {
                uri = new Uri(url, UriKind.Absolute);

                // Only http, https and mailto addresses reach Process.Start; any other scheme
                // returns without the success trace.
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeMailto)
                {
                    return;
                }

                Process.Start(uri.ToString());
            }
            catch (UriFormatException)
            {
                return;
            }
            catch (ArgumentException)
            {
                return;
            }

            // Reached only when Process.Start returned without throwing one of the caught
            // exceptions.
            Trace.TraceInformation("OpenURI triggered browser successfully.");
        }
    }
}
