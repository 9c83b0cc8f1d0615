// Stand-in for the host application's imaging (Ellemex.Framework.MediaHome.Helper.ImageManager, the
// library's thumbnails in Ellemex.Framework.MediaLibrary.Core and Ellemex.MediaLibrary.SmmComponents),
// done with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.MediaHome.Helper
{
	/// <summary>
	/// Loads an image, fits it into a size, turns it upright and writes it as JPEG.
	/// </summary>
	public sealed class ImageManager : IDisposable
	{
		private const int OrientationPropertyId = 0x0112;
		private readonly string sourceFile;
		private Image image;

		public ImageManager(string sourceFile)
		{
			this.sourceFile = sourceFile;
		}

		public void Init()
		{
			using (var stream = new MemoryStream(File.ReadAllBytes(sourceFile)))
			using (var loaded = Image.FromStream(stream))
			{
				image = new Bitmap(loaded);
				foreach (var item in loaded.PropertyItems)
				{
					image.SetPropertyItem(item);
				}
			}
		}

		/// <summary>
		/// Scales the image down to fit into the size, keeping its aspect ratio.
		/// </summary>
		public void Resize(Size size)
		{
			double scale = Math.Min(1.0, Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height));
			var newSize = new Size(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
			var resized = new Bitmap(newSize.Width, newSize.Height);
			using (var graphics = Graphics.FromImage(resized))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, 0, 0, newSize.Width, newSize.Height);
			}

			foreach (var item in image.PropertyItems)
			{
				resized.SetPropertyItem(item);
			}

			image.Dispose();
			image = resized;
		}

		/// <summary>
		/// Turns the image as its EXIF orientation says, and drops the orientation.
		/// </summary>
		public void AutoOrientate()
		{
			if (!image.PropertyIdList.Contains(OrientationPropertyId))
			{
				return;
			}

			switch (image.GetPropertyItem(OrientationPropertyId).Value[0])
			{
				case 2: image.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
				case 3: image.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
				case 4: image.RotateFlip(RotateFlipType.Rotate180FlipX); break;
				case 5: image.RotateFlip(RotateFlipType.Rotate90FlipX); break;
				case 6: image.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
				case 7: image.RotateFlip(RotateFlipType.Rotate270FlipX); break;
				case 8: image.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
			}

			image.RemovePropertyItem(OrientationPropertyId);
		}

		public void ExportToJpeg(string targetFile)
		{
			image.Save(targetFile, ImageFormat.Jpeg);
		}

		public void Dispose()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}
	}
}

namespace Ellemex.Framework.MediaLibrary.Core
{
	public enum ThumbnailExtraction
	{
		KeepExisting,
	}

	/// <summary>
	/// Makes the library's thumbnails of a media object.
	/// </summary>
	public static class ThumbnailExtractor
	{
		/// <summary>
		/// The library's thumbnail file of the object in that size; made when missing, older than the
		/// file, or not to be kept. Null when the object's file can't be read as an image.
		/// </summary>
		public static Uri CreateThumbnailWithSmm(MediaObjectId objectId, ThumbnailSize size, DateTime fileModificationTime, ThumbnailExtraction extraction)
		{
			var target = new FileInfo(ThumbnailPaths.Get(objectId, size));
			if (extraction == ThumbnailExtraction.KeepExisting && target.Exists && target.LastWriteTime >= fileModificationTime)
			{
				return new Uri(target.FullName);
			}

			try
			{
				using (var manager = new Ellemex.Framework.MediaHome.Helper.ImageManager(objectId.Path))
				{
					manager.Init();
					manager.AutoOrientate();
					manager.Resize(new Size((int)size, (int)size));
					Directory.CreateDirectory(target.DirectoryName);
					manager.ExportToJpeg(target.FullName);
				}
			}
			catch (Exception ex)
			{
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
				return null;
			}

			return new Uri(target.FullName);
		}
	}

	/// <summary>
	/// Where the library keeps its thumbnails.
	/// </summary>
	internal static class ThumbnailPaths
	{
		public static string Get(MediaObjectId objectId, ThumbnailSize size)
		{
			return Path.Combine(Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder, "Thumbnails",
				String.Format(CultureInfo.InvariantCulture, "{0}_{1}.jpg", objectId.FileKey, size));
		}
	}
}

namespace Ellemex.MediaLibrary.SmmComponents
{
	/// <summary>
	/// The library's thumbnails of a media object.
	/// </summary>
	public static class GlobalThumbnailProvider
	{
		public static IEnumerable<MediaPath> GetThumbnailPaths(MediaObjectId objectId, ThumbnailSize[] sizes)
		{
			return sizes.Select(size => new MediaPath(Ellemex.Framework.MediaLibrary.Core.ThumbnailPaths.Get(objectId, size)));
		}
	}
}
