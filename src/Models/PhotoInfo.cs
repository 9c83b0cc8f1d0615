using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Mediaclip.Modules.Flash.ExternalInterface.Model;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.ViewModels;
using MediaPathExtensions = Ellemex.Framework.SmmContracts.MediaPathExtensions;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Plugins.Photobook.Models
{
    /// <summary>
    /// Contains an Photobook photo as well as it's original file
    /// </summary>
    class PhotoInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoInfo"/> class
        /// </summary>
        /// <param name="source">File in media library</param>
        public PhotoInfo(LibraryItemViewModel source)
        {
            MediaItem = source;
        }

        /// <summary>
        /// MediaClip.Modules.Flash.ExternalInterface.Photo - used for MediaClip
        /// </summary>
        public Photo Photo { get; private set; }
       
        public LibraryItemViewModel MediaItem { get; private set; }

        public PhotoUsages Usage { get; set; }

        /// <summary>
        /// Gets the original file path
        /// </summary>
        public Uri Uri
        {
            get
            {
                return MediaItem.Uri;
            }
        }

        /// <summary>
        /// Gets the id of the photo (necessary for FlashView's WebBrowser)
        /// </summary>
        public long FileKey
        {
            get
            {
                return MediaItem.FileKey;
            }
        }
        public bool IsFileOffline
        {
            get
            {
                return MediaItem.IsFileOffline;
            }
        }

        public bool IsLocalFile
        {
            get
            {
                return MediaItem.IsLocalFile;
            }
        }

        /// <summary>
        /// Gets the name of the original file
        /// </summary>
        public string FileName
        {
            get
            {
                return Path.GetFileName(Uri.LocalPath);
            }
        }

        /// <summary>
        /// Gets the name of the folder the original file lies in
        /// </summary>
        public string FolderName
        {
            get
            {
                return Path.GetFileName(Path.GetDirectoryName(Uri.LocalPath));
            }
        }

        /// <summary>
        /// Get the FileModificationTime
        /// </summary>
        public DateTime FileModificationTime
        {
            get
            {
                return MediaItem.FileModificationTime;
            }
        }

        /// <summary>
        /// Gets the MO ID (needed for thumbnail creation).
        /// </summary>
        public MediaObjectId ObjectId
        {
            get
            {
                return MediaItem.ObjectId;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the image is oversized or not
        /// </summary>
        public bool IsOversized
        {
            get
            {
                // This compares the pixel count against the MaxResolution setting. For example,
                // 6000 × 4000 gives 24,000,000.
                return MediaItem.Height * MediaItem.Width > Settings.Default.MaxResolution;
            }
        }

        public bool IsBroken
        {
            get
            {
                // A photo is broken when it is oversized, or when it is online but its file is
                // missing. Offline files are not treated as missing.
                return (!(MediaItem.IsFileOffline || FileOperations.Exists(MediaItem.Uri.LocalPath)) || IsOversized);
            }
        }

        /// <summary>
        /// If the library has no dimensions, they are read from the file's metadata. This returns
        /// false when the dimensions are still zero or the read fails, and Photo stays null in that
        /// case.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool TryCreatePhoto(ProjectLayout projectLayout, ref List<DeferredThumbnailCreation> deferredThumbnails)
        {
            int height = MediaItem.Height;
            int width = MediaItem.Width;

            if (width == 0 || height == 0)
            {
                try
                {
                    var provider = MetadataProvider.Create(Uri);
                    height = (int) provider.Resolution.Height;
                    width = (int) provider.Resolution.Width;
                    if (width == 0 || height == 0)
                    {
                        Trace.TraceError("Error transfering photo {0} to MediaClip. Invalid size {1} {2}", Uri, width, height);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    return false;
                }
            }
            Photo = CreatePhoto(width, height, projectLayout, deferredThumbnails);

            return Photo != null;
        }

        /// <summary>
        /// Creates a PhotoInfo from a <see cref="File"/>
        /// </summary>
        /// <param name="file">The source <see cref="File"/> as basis for the PhotoInfo</param>
        /// <returns>A <see cref="PhotoInfo"/> with values set from <paramref name="file"/></returns>
        public static PhotoInfo Create(File file)
        {
            return new PhotoInfo(new LibraryItemViewModel(file));
        }

        /// <summary>
        /// Creates a PhotoInfo from a <see cref="File"/>, sets the
        /// <see cref="Folder"/> and the <see cref="Drive"/> for the
        /// file and the folder, respectively.
        /// After this call the <see cref="File"/> contains valid Folder
        /// and Drive values and the Folder contains a valid Drive.
        /// </summary>
        /// <param name="file">The source <see cref="File"/> as basis for the PhotoInfo</param>
        /// <param name="folder">The <see cref="Folder"/> the given <paramref name="file"/> resides in</param>
        /// <param name="drive">The <see cref="Drive"/> the given <paramref name="file"/> resides in</param>
        /// <returns>A <see cref="PhotoInfo"/> with values set from <paramref name="file"/></returns>
        public static PhotoInfo Create(File file, Folder folder, Drive drive)
        {
            folder.Drive = drive;
            file.Folder = folder;

            return Create(file);
        }

        /// <summary>
        /// Creates a PhotoInfo as above, with the usage its slideshow row gives the file.
        /// </summary>
        public static PhotoInfo Create(File file, Folder folder, Drive drive, PhotoUsages usage)
        {
            var photoInfo = Create(file, folder, drive);
            photoInfo.Usage = usage;
            return photoInfo;
        }

        /// <summary>
        /// The result of TryCreatePhoto is ignored here, so the returned PhotoInfo may have a null
        /// Photo.
        /// </summary>
        public static PhotoInfo CreateWithPhoto(LibraryItemViewModel item, ProjectLayout projectLayout, ref List<DeferredThumbnailCreation> deferredThumbnails)
        {
            var photoInfo = new PhotoInfo(item);
            photoInfo.TryCreatePhoto(projectLayout, ref deferredThumbnails);
            return photoInfo;
        }

        public static PhotoInfo CreateWithPhoto(File file, ProjectLayout projectLayout, ref List<DeferredThumbnailCreation> deferredThumbnails)
        {
            var photoInfo = Create(file);
            photoInfo.TryCreatePhoto(projectLayout, ref deferredThumbnails);
            return photoInfo;
        }

        private Photo CreatePhoto(int width, int height, ProjectLayout projectLayout, List<DeferredThumbnailCreation> deferredThumbnails)
        {
            // The hash includes the size and the modification time, so an edited file gets a new
            // asset name and stale cached copies are not reused.
            string hash = FileHelper.CreateHash(MediaItem.Guid, MediaItem.FileSize, MediaItem.FileModificationTime);
            string fileName = FileHelper.BuildAssetFileName(MediaItem.FileKey, hash);

            var photo = new Photo()
            {
                OriginalFilename = Path.GetFileName(Uri.LocalPath),
                Filename = fileName, // this is the file name with hash
                DateTaken = MediaItem.ItemCreationTime,
                AllowRotation = true,
                Height = height,
                Width = width
            };

            // 1. find thumbnail details
            var thumbnailUri = new Uri(BuildAssetPath(projectLayout.ThumbnailFolder, MediaItem.FileKey, hash));
            var imageUri = new Uri(BuildAssetPath(projectLayout.ImagesFolder, MediaItem.FileKey, hash));

            // The {external} prefix marks an image that is not yet present in the project Images
            // folder.
            photo.UrlWeb = FileOperations.Exists(imageUri.LocalPath) ? imageUri.AbsoluteUri : ("{external}" + imageUri.AbsoluteUri);

            // 2. if the thumbnail doesn't exist, create it and store its path in the deferredThumbnails parameter.
            if (FileOperations.Exists(thumbnailUri.LocalPath)) // already exists
            {
                photo.UrlThumb = thumbnailUri.AbsoluteUri;
            }
            else
            {
                var thumbnailPaths = Ellemex.MediaLibrary.SmmComponents.GlobalThumbnailProvider.GetThumbnailPaths(MediaItem.ObjectId, new[] { ThumbnailSize.Small });
                Uri sourceUri = null;
                var thumbnailPath = thumbnailPaths.FirstOrDefault();
                if (thumbnailPath != null)
                {
                    sourceUri = thumbnailPath.FindUri();
                }

                // The thumbnail URL is set even before the file exists. It is created later from
                // the deferred entry. If the library has no small thumbnail, nothing is queued.
                photo.UrlThumb = "{external}" + thumbnailUri.AbsoluteUri;
                if (sourceUri != null)
                {
                    deferredThumbnails.Add(new DeferredThumbnailCreation()
                                               {
                                                   PhotoInfo = this,
                                                   Source = sourceUri.LocalPath,
                                                   Target = thumbnailUri.LocalPath
                                               });
                }
            }

            return photo;
        }

        /// <summary>
        /// Thumbnails and images share the same file name and differ only by folder.
        /// </summary>
        private static string BuildAssetPath(DirectoryInfo folder, long key, string hash)
        {
            string fileName = FileHelper.BuildAssetFileName(key, hash);
            return Path.Combine(folder.FullName, fileName);
        }
    }
}
