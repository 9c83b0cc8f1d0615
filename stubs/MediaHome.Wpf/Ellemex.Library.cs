// Stand-in for the host application's library (Ellemex.Library): file operations and image helpers.
// Plain working code, only the members the plug-in calls.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ellemex.Library
{
	/// <summary>
	/// File access of the host.
	/// </summary>
	public static class FileOperations
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static Stream Open(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(path, mode, access, share);
		}

		public static Stream OpenRead(string path)
		{
			return File.OpenRead(path);
		}
	}

	/// <summary>
	/// Images the host's views show.
	/// </summary>
	public static class ImageProvider
	{
		private static ImageSource defaultThumbnail;

		/// <summary>
		/// The host's thumbnail for a photo that has none yet.
		/// </summary>
		public static Uri DefaultPhotoThumbnailUri
		{
			get { return new Uri("pack://application:,,,/MediaHome.Wpf;component/Resources/default_photo_thumbnail.png"); }
		}

		public static ImageSource DefaultThumbnail
		{
			get { return defaultThumbnail ?? (defaultThumbnail = CreateImageSource(DefaultPhotoThumbnailUri, true)); }
		}

		/// <summary>
		/// Loads the image at once; a frozen image can be used on any thread.
		/// </summary>
		public static BitmapImage CreateImageSource(Uri uri, bool freeze)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = uri;
			image.EndInit();
			if (freeze)
			{
				image.Freeze();
			}

			return image;
		}

		/// <summary>
		/// Reads the whole stream, so it may be closed afterwards.
		/// </summary>
		public static ImageSource CreateImageSource(Stream stream)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = stream;
			image.EndInit();
			image.Freeze();
			return image;
		}
	}
}
