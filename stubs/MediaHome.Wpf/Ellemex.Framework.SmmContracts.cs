// Stand-in for the host application's media contracts (Ellemex.Framework.SmmContracts): media ids,
// thumbnail sizes, media kinds and image metadata.
using System;
using System.Drawing;

namespace Ellemex.Framework.SmmContracts
{
	/// <summary>
	/// Identifies a media object of the library by its file's key and path.
	/// </summary>
	public class MediaObjectId
	{
		public MediaObjectId(long fileKey, string path)
		{
			FileKey = fileKey;
			Path = path;
		}

		public long FileKey { get; private set; }

		public string Path { get; private set; }
	}

	/// <summary>
	/// Thumbnail sizes of the library, with their longest side in pixels.
	/// </summary>
	public enum ThumbnailSize
	{
		Small = 160,
		Large = 320,
		VeryLarge = 640,
	}

	/// <summary>
	/// A location of a media file.
	/// </summary>
	public class MediaPath
	{
		public MediaPath(string path)
		{
			LocalPath = path;
		}

		public string LocalPath { get; private set; }
	}

	public static class MediaPathExtensions
	{
		public static Uri FindUri(this MediaPath path)
		{
			return path == null || !System.IO.File.Exists(path.LocalPath) ? null : new Uri(path.LocalPath);
		}
	}

	public interface IMetadata
	{
		System.Windows.Size Resolution { get; }
	}

	/// <summary>
	/// Reads an image file's metadata.
	/// </summary>
	public static class MetadataProvider
	{
		public static IMetadata Create(Uri uri)
		{
			if (uri == null) throw new ArgumentNullException("uri");
			using (var image = Image.FromFile(uri.LocalPath))
			{
				return new ImageMetadata(new System.Windows.Size(image.Width, image.Height));
			}
		}

		private class ImageMetadata : IMetadata
		{
			public ImageMetadata(System.Windows.Size resolution)
			{
				Resolution = resolution;
			}

			public System.Windows.Size Resolution { get; private set; }
		}
	}
}

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
	public enum MediaKind
	{
		Unknown,
		Image,
		Video,
	}

	/// <summary>
	/// A media item of the library.
	/// </summary>
	public interface IMediaItem
	{
		MediaKind MediaKind { get; }
	}
}
