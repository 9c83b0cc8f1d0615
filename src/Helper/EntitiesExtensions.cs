/*
 * Stores photo-product settings on a slideshow as named properties in the slideshow's context,
 * looked up with the slideshow's scope. Each key has one getter and setter pair. Every call
 * fetches or creates the property first, so reading a key that was never set yields a default
 * instead of an error.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Plugins.Photobook.Models;

namespace Elnolin.Plugins.Photobook.Helper
{
	static internal class EntitiesExtensions
	{
		// Make sure that those keys are unique throughout the application.
		private const string regionKey = "TwoLetterISORegionName";
		private const string productKey = "Product";
		private const string countOfPhotosInBookKey = "CountOfPhotosInBook";

		public static Photoproduct GetProduct(this Slideshow slideshow)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, productKey);
			object value = property.Value;

			if (value != null)
			{
				return (Photoproduct)value;
			}
			
			// A product that was never set defaults to Photobook.
			return Photoproduct.Photobook;
		}

		public static void SetProduct(this Slideshow slideshow, Photoproduct product)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, productKey);
			// The enum value is stored boxed, and GetProduct unboxes it as Photoproduct.
			property.Value = product;
		}

		public static int GetCountOfPhotosInBook(this Slideshow slideshow)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, countOfPhotosInBookKey);
			object value = property.Value;

			if (value != null)
			{
				return (int)value;
			}
			// -1 marks an unset count, distinct from any stored non-negative count.
			return -1;
		}

		public static void SetCountOfPhotosInBook(this Slideshow slideshow, int nonNegativeCount)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, countOfPhotosInBookKey);
			property.Value = nonNegativeCount;
		}

		public static string GetTwoLetterISORegionName(this Slideshow slideshow)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, regionKey);
			// Returns null when the key is unset or the stored value is not a string.
			return property.Value as string;
		}

		public static void SetTwoLetterISORegionName(this Slideshow slideshow, string country)
		{
			string scope = EntityBase.GetScopeOf(slideshow);
			var property = Property.GetOrCreate(slideshow.Context, scope, regionKey);
			property.Value = country;
		}
	}
}
