/*
 * Drives the background image provider with requests for files in a fresh project's folders. A
 * request for a web image or a thumbnail makes that file from the original photo and answers with
 * its plain file URL. When the original cannot be read, the answer is an error and no file is
 * made. A project image is also traced back to its library photo, and to that photo's size,
 * through the key in its file name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.ViewModels;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	/// <summary>
	/// The designer asks for project images that are not made yet: they are made from the
	/// original photo, and the request is answered with their URL.
	/// </summary>
	public class ImageLoadingTests
	{
		/// <summary>
		/// Blocks until the request's reply callback stores the reply and releases the wait, and
		/// fails after 30 seconds; the request is built on the test environment's dispatcher
		/// thread.
		/// </summary>
		private static LoadImageResult Load(string url, string originalPath, ProjectLayout layout)
		{
			LoadImageResult result = null;
			using (var answered = new ManualResetEventSlim())
			{
				var request = TestEnvironment.OnDispatcherThread(() => new LoadImageRequest(reply => { result = reply; answered.Set(); }));
				ImageSourceReference.Provider.StartBackgroundLoading(url, originalPath, request, layout, false);
				Assert.True(answered.Wait(TimeSpan.FromSeconds(30)));
			}

			return result;
		}

		[Fact]
		public void ImagesAndThumbnailsAreMadeInTheirSizesAndAnsweredWithTheirUrl()
		{
			var photo = TestEnvironment.AddPhoto(1200, 900);
			var layout = new ProjectLayout(Guid.NewGuid());
			string name = FileHelper.BuildAssetFileName(photo.FileKey, "hash");

			// Both targets use the same asset name, so the URL differs only by folder, and the
			// folder alone tells the provider which size to make.
			foreach (var target in new[] { new { Folder = layout.ImagesFolder, Size = MediaClipSize.Web }, new { Folder = layout.ThumbnailFolder, Size = MediaClipSize.Thumbnail } })
			{
				var file = new FileInfo(Path.Combine(target.Folder.FullName, name));
				// The answer drops the "{external}" prefix: its URL must equal the bare file URI.
				var result = Load("{external}" + new Uri(file.FullName).AbsoluteUri, photo.Uri.LocalPath, layout);

				Assert.True(result.HasSucceeded, result.ErrorMessage);
				Assert.Equal(new Uri(file.FullName).AbsoluteUri, result.Url);
				using (var image = Image.FromFile(file.FullName))
				{
					Assert.Equal(target.Size.Width, image.Width);
					Assert.True(image.Height <= target.Size.Height);
				}
			}
		}

		[Fact]
		public void AnOriginalThatCannotBeReadIsAnsweredWithAnError()
		{
			var layout = new ProjectLayout(Guid.NewGuid());
			var file = new FileInfo(Path.Combine(layout.ImagesFolder.FullName, "1_hash.jpg"));

			var result = Load("{external}" + new Uri(file.FullName).AbsoluteUri, Path.Combine(layout.ProjectFolder.FullName, "missing.jpg"), layout);

			Assert.False(result.HasSucceeded);
			// A failed load leaves no file behind in the images folder.
			Assert.False(file.Exists);
		}

		[Fact]
		public void AProjectImageIsTracedBackToItsLibraryFile()
		{
			var photo = TestEnvironment.AddPhoto(640, 480);
			var layout = new ProjectLayout(Guid.NewGuid());

			// The file is never created here; only the key part of its name links it to the
			// library photo.
			var origin = new PhotoFileInfo(new FileInfo(Path.Combine(layout.ImagesFolder.FullName, FileHelper.BuildAssetFileName(photo.FileKey, "hash"))));

			Assert.Equal(Path.GetFileName(photo.Uri.LocalPath), origin.CloudBaseFilename);
			Assert.Equal("Photos", origin.CloudFolderName);
			Assert.Equal(640, origin.ImageWidth);
			Assert.Equal(480, origin.ImageHeight);
			Assert.Null(origin.ImageUri);
		}
	}
}
