/*
 * Feeds the response parser hand-written service replies. A full order info reply yields the
 * upload URL template, the asset map in reply order, the expiry and the post parameters, and the
 * country code is then added to those parameters. A reply lacking these parts yields null, an
 * empty map or DateTime.MinValue. Missing assets are read only from elements in the serialization
 * arrays namespace.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Elnolin.Plugins.Photobook.PhotoService;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	public class PhotoServiceResponseParserTests
	{
		/// <summary>
		/// The asset names follow the key-underscore-hash pattern, and ORDER is the only post
		/// parameter, so CNTR has to be added beside it.
		/// </summary>
		private const string OrderInfo =
			"<AssetAndOrderInfo>" +
			"<UploadUrl>http://upload.test/orders/7/assets/{0}</UploadUrl>" +
			"<AssetList><KeyValuePair><Key>a1</Key><Value>11_x.jpg</Value></KeyValuePair>" +
			"<KeyValuePair><Key>a2</Key><Value>12_y.jpg</Value></KeyValuePair></AssetList>" +
			"<Expires>2030-01-31T10:00:00</Expires>" +
			"<PhotoOrderPostParams><ORDER value=\"7\"/></PhotoOrderPostParams>" +
			"</AssetAndOrderInfo>";

		[Fact]
		public void OrderInfoReplyGivesTheUploadParts()
		{
			Assert.Equal("http://upload.test/orders/7/assets/{0}", PhotoServiceResponseParser.ExtractUploadUrlTemplate(OrderInfo));
			var assets = PhotoServiceResponseParser.ExtractAssetList(OrderInfo);
			Assert.Equal(new[] { "a1", "a2" }, assets.Keys.ToArray());
			Assert.Equal("12_y.jpg", assets["a2"]);
			// The expiry carries no zone and is expected back with the same clock time.
			Assert.Equal(new DateTime(2030, 1, 31, 10, 0, 0), PhotoServiceResponseParser.ExtractExpirationDate(OrderInfo));

			string postParams = PhotoServiceResponseParser.ExtractPhotoOrderPostParameters(OrderInfo);
			// The country code is stored upper-cased: "de" becomes a CNTR value of "DE", and the
			// ORDER element is kept.
			var withCountry = XElement.Parse(PhotoServiceResponseParser.AddCountryCodeToXmlSnippet(postParams, "de"));
			Assert.Equal("7", withCountry.Element("ORDER").Attribute("value").Value);
			Assert.Equal("DE", withCountry.Element("CNTR").Attribute("value").Value);
		}

		[Fact]
		public void ReplyWithoutItsPartsGivesNoUploadUrlAndNoDate()
		{
			// Absent or unparsable elements give defaults rather than exceptions; the bad date
			// becomes DateTime.MinValue.
			const string reply = "<AssetAndOrderInfo><Expires>not a date</Expires></AssetAndOrderInfo>";
			Assert.Null(PhotoServiceResponseParser.ExtractUploadUrlTemplate(reply));
			Assert.Null(PhotoServiceResponseParser.ExtractPhotoOrderPostParameters(reply));
			Assert.Empty(PhotoServiceResponseParser.ExtractAssetList(reply));
			Assert.Equal(DateTime.MinValue, PhotoServiceResponseParser.ExtractExpirationDate(reply));
		}

		[Fact]
		public void CountryCodeReplacesTheOneThereAndLeavesOtherSnippets()
		{
			// An existing CNTR is replaced, not duplicated: US gives way to a single GB, while a
			// snippet of another element comes back exactly as it was given.
			string replaced = PhotoServiceResponseParser.AddCountryCodeToXmlSnippet("<PhotoOrderPostParams><CNTR value=\"US\"/></PhotoOrderPostParams>", "gb");
			Assert.Equal(new[] { "GB" }, XElement.Parse(replaced).Elements("CNTR").Select(e => e.Attribute("value").Value).ToArray());
			Assert.Equal("<Other />", PhotoServiceResponseParser.AddCountryCodeToXmlSnippet("<Other />", "gb"));
		}

		[Fact]
		public void MissingAssetsAreReadFromTheArraysNamespace()
		{
			const string reply = "<ArrayOfstring xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><string>a1</string><string>a3</string></ArrayOfstring>";
			Assert.Equal(new[] { "a1", "a3" }, PhotoServiceResponseParser.ExtractMissingAssets(reply).ToArray());
			// Without the namespace, the same element names yield nothing, so matching is by
			// namespace-qualified name.
			Assert.Empty(PhotoServiceResponseParser.ExtractMissingAssets("<ArrayOfstring><string>a1</string></ArrayOfstring>"));
		}
	}
}
