using System;
using System.IO;
using System.Linq;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Describes where a project image came from: the library file whose key its name carries, with
    /// that file's name, folder, cloud service and account, its address when it is not on this
    /// computer, and its size. All are empty when the key names no library file.
    /// </summary>
    internal class PhotoFileInfo
    {
        public PhotoFileInfo(FileInfo file)
        {
            if (file == null) throw new ArgumentNullException("file");

            long key = file.Name.GetKeyPartFromAssetFileName();
            var item = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => MediaLibraryHelper.GetItems(mediaLibrary, new[] { key }).FirstOrDefault());

            if (item != null)
            {
                var origin = new PhotoInfo(item);
                CloudBaseFilename = origin.FileName;
                CloudFolderName = origin.FolderName;
                CloudServiceName = item.CloudServiceName;
                CloudAccountName = item.CloudAccountName;
                ImageUri = item.IsLocalFile ? null : item.Uri;
                ImageWidth = item.Width;
                ImageHeight = item.Height;
            }
        }

        public string CloudBaseFilename { get; private set; }

        public string CloudFolderName { get; private set; }

        public string CloudServiceName { get; private set; }

        public string CloudAccountName { get; private set; }

        public Uri ImageUri { get; private set; }

        public int ImageWidth { get; private set; }

        public int ImageHeight { get; private set; }
    }
}
