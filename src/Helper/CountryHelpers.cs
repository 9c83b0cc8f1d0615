/*
 * Supplies country choices for the plugin from two web services and from Windows. LocalizedRegions
 * caches country names fetched in the current UI language and refetches them when that language
 * changes, and ExtendedRegionInfo.GetLocalized reads that cache. CountryHelpers offers candidate
 * regions from the saved setting, the Windows location and the signed-in account, saves the chosen
 * code, and lists the countries the photo service offers. Network failures are traced and leave
 * empty collections instead of raising errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Helper;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.Helper
{
	static internal class LocalizedRegions
	{
		private static readonly object SyncObject = new object();
		private static CultureInfo localizedRegionsCulture = CultureInfo.InvariantCulture;
		private static HashSet<ExtendedRegionInfo> localizedRegions;

		/// <summary>
		/// Resets the cache and records the culture before requesting, so a failed request leaves
		/// an empty set that Update does not retry until the UI culture changes. Each item needs a
		/// non-empty value (the code) and a label (the display name). The HashSet keeps only the
		/// first of any equal codes, so items "uk" and "GB" give one entry.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void GetRegionsFromServer(CultureInfo culture)
		{
			localizedRegions = new HashSet<ExtendedRegionInfo>();
			localizedRegionsCulture = culture;

			try
			{
				UriBuilder uriBuilder = new UriBuilder(Settings.Default.RestMyNeroServiceUrl)
				{
					Path = "/item/country"
				};

				WebRequest webRequest = WebRequest.Create(uriBuilder.Uri);
				// Sends the culture name, e.g. "de-DE", as Accept-Language to get labels in the UI
				// language.
				webRequest.Headers[HttpRequestHeader.AcceptLanguage] = culture.ToString();
				WebResponse response = webRequest.GetResponse();

				if (response != null)
				{
					using (var stream = response.GetResponseStream())
					{
						if (stream != null)
						{
							XDocument xdoc = XDocument.Load(stream);

							var items = from item in xdoc.Descendants("item")
							            let regionNameElement = item.Descendants("value").FirstOrDefault()
							            where (regionNameElement != null)
							            let regionName = regionNameElement.Value
							            where (!string.IsNullOrEmpty(regionName))
							            let labelElement = item.Descendants("label").FirstOrDefault()
							            where (labelElement != null)
							            let label = labelElement.Value
							            where (!string.IsNullOrEmpty(label))
							            select new {regionName, label};

							IEnumerable<ExtendedRegionInfo> countries = items.Select(item => new ExtendedRegionInfo(item.regionName, item.label));
							localizedRegions = new HashSet<ExtendedRegionInfo>(countries);
						}
					}
				}
			}
			catch (Exception ex)
			{
				//We chose not to be a blocking dialog. Too many "service not reachable" might block the user.
				MHStackTrace.Instance.Trace(ex);
			}
		}

		internal static void Update()
		{
			lock (SyncObject)
			{
				CultureInfo uiCulture = CultureInfo.CurrentUICulture;

				// CultureInfo has no == overload, so this compares references, and a new object
				// for the same culture also triggers a refetch.
				if (localizedRegions == null || localizedRegionsCulture != uiCulture)
				{
					GetRegionsFromServer(uiCulture);
				}
			}
		}

		/// <summary>
		/// Each read may block on a network request while the cache is empty or stale.
		/// </summary>
		public static IEnumerable<ExtendedRegionInfo> Value
		{
			get
			{
				Update();
				return localizedRegions;
			}
		}
	}

	static internal class CountryHelpers
	{
		/// <summary>
		/// First use of CountryHelpers starts a background Update, so the region list can be cached
		/// before GetLocalized needs it.
		/// </summary>
		static CountryHelpers()
		{
			Trace.SetMark(typeof(CountryHelpers).FullName + " (.cctor)");
			CustomThreadPool.QueueUserWorkItem(() => LocalizedRegions.Update());
		}

		public static ExtendedRegionInfo GetPersistedRegionOrDefault()
		{
			string twoLetterIsoRegionName = Settings.Default.Region;

			if (!string.IsNullOrWhiteSpace(twoLetterIsoRegionName))
			{
				return ExtendedRegionInfo.GetLocalized(twoLetterIsoRegionName);
			}

			return null;
		}

		public static ExtendedRegionInfo GetWindowsDefaultRegion()
		{
			// Reads the user's Windows nation and asks for its ISO two-letter code in a
			// 256-character buffer. A result of 0 means failure and throws.
			int geoId = NativeMethods.GetUserGeoID(GeoClass.Nation);
			StringBuilder sb = new StringBuilder(256);
			int size = NativeMethods.GetGeoInfo(geoId, SYSGEOTYPE.GEO_ISO2, sb, 256, 0);

			if (size == 0)
				throw new InvalidOperationException("ISO 2 locale for GeoId " + geoId + " not found ");

			return ExtendedRegionInfo.GetLocalized(sb.ToString());
		}

		public static ExtendedRegionInfo GetApplicationStoreRegionOrDefault()
		{
			// Returns null when no IUserAuthentication is exported or the user is not signed in.
			IUserAuthentication userAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();

			if ((userAuthentication != null) && (userAuthentication.IsAuthenticated))
			{
				return ExtendedRegionInfo.GetLocalized(userAuthentication.AccountData.Country);
			}

			return null;
		}

		/// <summary>
		/// Blank codes are ignored, and settings are saved only when the value changes. The
		/// comparison is case-sensitive, so storing "GB" after "gb" still saves.
		/// </summary>
		public static void PersistRegion(string twoLetterIsoRegionName)
		{
			if (!string.IsNullOrWhiteSpace(twoLetterIsoRegionName))
			{
				if (Settings.Default.Region != twoLetterIsoRegionName)
				{
					Settings.Default.Region = twoLetterIsoRegionName;
					Settings.Default.Save();
				}
			}
		}

		public static void PersistRegion(IUserAuthentication userAuthentication)
		{
			if (userAuthentication.IsAuthenticated)
			{
				PersistRegion(userAuthentication.AccountData.Country);
			}
		}

		public static void PersistRegion(ExtendedRegionInfo regionInfo)
		{
			PersistRegion(regionInfo.TwoLetterIsoRegionName);
		}

		public static IEnumerable<ExtendedRegionInfo> GetSupportedCountries()
		{
			// ToArray resolves all names at once, and each GetLocalized call may wait on the
			// LocalizedRegions fetch.
			return GetSupportedCountryNames().Select(ExtendedRegionInfo.GetLocalized).ToArray();
		}

		/// <summary>
		/// Maps "uk" in any case to "gb"; every other value, null included, is returned unchanged.
		/// </summary>
		internal static string NormalizeTwoLetterIsoRegionName(string twoLetterRegionName)
		{
			if (string.Equals(twoLetterRegionName, "uk", StringComparison.OrdinalIgnoreCase))
				return "gb";

			return twoLetterRegionName;
		}

		/// <summary>
		/// "countries" is appended with no separator added. Returns the distinct string items of
		/// the serialized array, or an empty set when the request or parsing fails.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static IEnumerable<string> GetSupportedCountryNames()
		{
			var countries = new HashSet<string>();

			try
			{
				var countriesUri = new Uri(Settings.Default.ExpandString(Settings.Default.PhotoServiceBaseUrl) + "countries");
				WebRequest webRequest = WebRequest.Create(countriesUri);
				WebResponse response = webRequest.GetResponse();

				if (response != null)
				{
					using (var stream = response.GetResponseStream())
					{
						if (stream != null)
						{
							XDocument xdoc = XDocument.Load(stream);

							// create a namespace to the node name. Without this nodes from other namespaces will 
							// not get identified because they have different root element name space.                     
							XName stringElementName = XName.Get("string", "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
							IEnumerable<string> itemCollection = xdoc.Descendants(stringElementName).Select(node => node.Value);
							countries = new HashSet<string>(itemCollection);
						}
					}
				}
			}
			catch (Exception ex)
			{
				//We chose not to be a blocking dialog. Too many "service not reachable" might block the user.
				MHStackTrace.Instance.Trace(ex);
			}

			return countries;
		}
	}
}
