/*
 * Works against the local media library. Each photobook project stores its own product, region and
 * photo count, and a project left untouched reads back defaults. Imported files are fetched by key
 * through an asynchronous callback that returns items with their paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Sdk.ViewModels;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void EachProjectKeepsItsOwnProductRegionAndPhotoCount()
		{
			MediaLibraries.LocalLibrary.Invoke(library =>
			{
				// Both projects are created before the card is changed, so the book's values show
				// that the settings are not shared between projects.
				var card = Slideshow.CreatePhotobook(library.Entities, "Card", 0, Guid.NewGuid());
				var book = Slideshow.CreatePhotobook(library.Entities, "Book", 0, Guid.NewGuid());
				card.SetProduct(Photoproduct.GreetingCard);
				card.SetTwoLetterISORegionName("de");
				card.SetCountOfPhotosInBook(0);

				Assert.Equal(Photoproduct.GreetingCard, card.GetProduct());
				Assert.Equal("de", card.GetTwoLetterISORegionName());
				Assert.Equal(0, card.GetCountOfPhotosInBook());

				// The defaults of an untouched project are the photobook product, no region and -1
				// as the photo count, which sets them apart from the card's stored 0.
				Assert.Equal(Photoproduct.Photobook, book.GetProduct());
				Assert.Null(book.GetTwoLetterISORegionName());
				Assert.Equal(-1, book.GetCountOfPhotosInBook());
			});
		}

		[Fact]
		public void LibraryItemsAreFoundByKeyWithTheirPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "photo.jpg");
			var file = MediaLibraries.LocalLibrary.Invoke(library => library.Import(path, MediaKind.Image, 640, 480));

			IEnumerable<LibraryItemViewModel> found = null;
			using (var done = new ManualResetEventSlim())
			{
				// The second key, -1, yields no item, so only the imported file comes back.
				MediaLibraryHelper.BeginGetItems(new[] { file.PKFile, -1L }, items => { found = items; done.Set(); });
				Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
			}

			var item = Assert.Single(found);
			Assert.Equal(file.PKFile, item.FileKey);
			Assert.Equal(new Uri(path), item.Uri);
		}
	}
}
