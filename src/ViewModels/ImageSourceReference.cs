using System;
using System.Drawing;
using System.IO;
using Ellemex.Framework.Oops;
using Ellemex.Library.Helper;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Makes the project's copies of original photos.
    /// </summary>
    internal static class ImageSourceReference
    {
        private static readonly ImageSourceProvider provider = new ImageSourceProvider();

        public static ImageSourceProvider Provider
        {
            get { return provider; }
        }
    }

    /// <summary>
    /// Makes the Images or Thumbnails copy of a photo that the editor asked for, and answers the
    /// request with the copy's URL.
    /// </summary>
    internal class ImageSourceProvider
    {
        /// <summary>
        /// Marks the URL of an image that is not made yet.
        /// </summary>
        private const string ExternalResourceUriPrefix = "{external}";

        /// <summary>
        /// Works in the background. Without overwrite an existing copy is kept.
        /// </summary>
        public void StartBackgroundLoading(string url, string sourcePath, LoadImageRequest request, ProjectLayout projectLayout, bool overwrite)
        {
            CustomThreadPool.QueueUserWorkItem(() => Load(url, sourcePath, request, projectLayout, overwrite));
        }

        /// <summary>
        /// Copies into the thumbnail folder are thumbnail-sized, all others web-sized.
        /// </summary>
        internal static void Load(string url, string sourcePath, LoadImageRequest request, ProjectLayout projectLayout, bool overwrite)
        {
            string address = url.StartsWith(ExternalResourceUriPrefix, StringComparison.Ordinal) ? url.Substring(ExternalResourceUriPrefix.Length) : url;
            var target = new FileInfo(new Uri(address).LocalPath);
            var size = String.Equals(target.DirectoryName, projectLayout.ThumbnailFolder.FullName, StringComparison.OrdinalIgnoreCase) ? MediaClipSize.Thumbnail : MediaClipSize.Web;

            if ((overwrite || !target.Exists)
                && !OutOfProcess.Default.Invoke<string, string, Size, bool>((source, file, maximum) => MediaClipHelper.CreateThumbnail(source, file, maximum), sourcePath, target.FullName, size))
            {
                request.ErrorMessage = "Creating the image " + target.Name + " failed.";
                return;
            }

            request.Url = new Uri(target.FullName).AbsoluteUri;
        }
    }
}
