/*
 * Represents a country by its two-letter code and a display name. Equality uses the code alone,
 * ignoring case, after "uk" is normalized to "gb". GetLocalized prefers the server-supplied names
 * held by LocalizedRegions, then names from .NET culture data, and finally the bare code.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Elnolin.Plugins.Photobook.Helper
{
	public class ExtendedRegionInfo : IEquatable<ExtendedRegionInfo>
	{
		public ExtendedRegionInfo(string twoLetterIsoRegionName, string displayName)
		{
			if (twoLetterIsoRegionName == null) throw new ArgumentNullException("twoLetterIsoRegionName");
			if (displayName == null) throw new ArgumentNullException("displayName");

			// Normalizing here keeps "uk" and "gb" equal in sets and lookups.
			TwoLetterIsoRegionName = CountryHelpers.NormalizeTwoLetterIsoRegionName(twoLetterIsoRegionName);
			DisplayName = displayName;
		}

		public string TwoLetterIsoRegionName {get; private set;}

		public string DisplayName {get; private set;}

		public static ExtendedRegionInfo GetLocalized(string twoLetterIsoRegionName)
		{
			if (twoLetterIsoRegionName == null)
				throw new ArgumentNullException("twoLetterIsoRegionName");

			twoLetterIsoRegionName = CountryHelpers.NormalizeTwoLetterIsoRegionName(twoLetterIsoRegionName);
			// The match ignores case, so "GB" finds a cached "gb". This read may trigger the
			// server fetch.
			var knownCountry = LocalizedRegions.Value.FirstOrDefault(country => string.Equals(country.TwoLetterIsoRegionName, twoLetterIsoRegionName, StringComparison.OrdinalIgnoreCase));
			return knownCountry ?? new ExtendedRegionInfo(twoLetterIsoRegionName, GetDisplayNameFromRegionName(twoLetterIsoRegionName));
		}

		private static string GetDisplayNameFromRegionName(string twoLetterIsoRegionName)
		{
			if (twoLetterIsoRegionName == null)
				throw new ArgumentNullException("twoLetterIsoRegionName");

			twoLetterIsoRegionName = CountryHelpers.NormalizeTwoLetterIsoRegionName(twoLetterIsoRegionName);
			// Builds a RegionInfo for every specific culture on each call. Where is lazy, so the
			// scan stops at the first culture whose region code matches after normalization.
			var regionInfoList = from culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures)
													 let region = new RegionInfo(culture.Name)
													 select new {Culture = culture, Region = region};
			var matchedCulture = regionInfoList.Where(item => string.Equals(CountryHelpers.NormalizeTwoLetterIsoRegionName(item.Region.TwoLetterISORegionName), twoLetterIsoRegionName, StringComparison.OrdinalIgnoreCase));
			var regionInfo = matchedCulture.Select(item => item.Region).FirstOrDefault();
			// Falls back to the code itself when no culture uses it.
			return regionInfo != null ? regionInfo.DisplayName : twoLetterIsoRegionName;
		}

		#region Equal

		public bool Equals(ExtendedRegionInfo other)
		{
			if (other == null)
				return false;
			return string.Equals(TwoLetterIsoRegionName, other.TwoLetterIsoRegionName, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ExtendedRegionInfo);
		}

		public override int GetHashCode()
		{
			// Upper-casing matches the case-insensitive Equals, so "gb" and "GB" hash alike.
			return TwoLetterIsoRegionName.ToUpperInvariant().GetHashCode();
		}

		public override string ToString()
		{
			// Converting to text shows the display name.
			return DisplayName;
		}

		#endregion
	}
}
