using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;

namespace Elnolin.Plugins.Photobook.Models
{
    /// <summary>
    /// Defines the layout of the photobook
    /// </summary>
    public class ProjectLayout
    {
        /// <summary>
        /// Must match the folder name in OrderUploadLayout, because both classes use the same base
        /// folder.
        /// </summary>
        private const string ProjectBaseFolderName = @"ObviRix.Photobooks";
        private const string MediaClipBinariesFolderName = @"MediaClip";
        private const string ThumbnailsFolderName = @"Thumbnails";
        private const string ImagesFolderName = @"Images";
        public const string ProjectFileName = @"project.xml";
        public const string CoverFileName = @"cover.png";
        public const string DefaultPhotoThumbnailFileName = @"default_photo_thumbnail.png";
        public const string DefaultPhotoSmallThumbnailFileName = @"default_photo_thumbnail_small.png";

        private static DirectoryInfo baseFolder;
        private DirectoryInfo projectFolder;
        private FileInfo projectFile;
        private FileInfo coverImage;
        private DirectoryInfo thumbnailFolder;
        private DirectoryInfo imagesFolder;
        private static DirectoryInfo mediaClipBinariesFolder;
        private static FileInfo defaultPhotoThumbnailFile;
        private static FileInfo defaultPhotoSmallThumbnailFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectLayout"/> class
        /// </summary>
        /// <param name="value">The ID of the project</param>
        public ProjectLayout(string value) : this(Guid.Parse(value))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectLayout"/> class
        /// </summary>
        /// <param name="value">The ID of the project</param>
        public ProjectLayout(Guid value)
        {
            ProjectGuid = value;
        }

        /// <summary>
        /// Gets the photobooks base sub folder
        /// Ex: [MediaLibraryFolder] / ObviRix.Photobooks
        /// </summary>
        public static DirectoryInfo BaseFolder
        {
            get
            {
                if (baseFolder == null)
                {
                    baseFolder = new DirectoryInfo(Path.Combine(MediaLibrary.DefaultLibraryFolder, ProjectBaseFolderName));
                }
                // The folder object is cached, but Refresh keeps Exists and the other attributes
                // current on each access.
                baseFolder.Refresh();
                return baseFolder;
                
            }
        }

        /// <summary>
        /// Gets the ID of the Project
        /// </summary>
        public Guid ProjectGuid { get; private set; }

        /// <summary>
        /// Gets the folder for this project
        /// </summary>
        public DirectoryInfo ProjectFolder
        {
            get
            {
                if (projectFolder == null)
                {
                    // The "N" format gives 32 hex digits with no dashes, so the folder name is the
                    // same under any culture.
                    string path = Path.Combine(BaseFolder.FullName, Path.Combine("Projects", ProjectGuid.ToString("N", CultureInfo.InvariantCulture)));

                    projectFolder = new DirectoryInfo(path);
                }
                projectFolder.Refresh();
                return projectFolder;
            }
        }

        /// <summary>
        /// Gets the ProjectFile for this project
        /// </summary>
        public FileInfo ProjectFile
        {
            get
            {
                if (projectFile == null)
                {
                    string path = Path.Combine(ProjectFolder.FullName, ProjectFileName);
                    projectFile = new FileInfo(path);
                }
                projectFile.Refresh();
                return projectFile;
            }
        }

        /// <summary>
        /// Gets the CoverImageFile for this project
        /// </summary>
        public FileInfo CoverImage
        {
            get
            {
                if (coverImage == null)
                {
                    string path = Path.Combine(ProjectFolder.FullName, CoverFileName);
                    coverImage = new FileInfo(path);
                }
                coverImage.Refresh();
                return coverImage;
            }
        }

        /// <summary>
        /// Gets the Thumbnails folder for this project
        /// </summary>
        public DirectoryInfo ThumbnailFolder
        {
            get
            {
                if (thumbnailFolder == null)
                {
                    var path = Path.Combine(ProjectFolder.FullName, ThumbnailsFolderName);
                    thumbnailFolder = new DirectoryInfo(path);
                }
                thumbnailFolder.Refresh();
                return thumbnailFolder;
            }
        }

        /// <summary>
        /// Gets the Images folder for this project
        /// </summary>
        public DirectoryInfo ImagesFolder
        {
            get
            {
                if (imagesFolder == null)
                {
                    var path = Path.Combine(ProjectFolder.FullName, ImagesFolderName);
                    imagesFolder = new DirectoryInfo(path);
                }
                imagesFolder.Refresh();
                return imagesFolder;
            }
        }

        /// <summary>
        /// Gets the MediaClip binary folder used for photobook
        /// </summary>
        public static DirectoryInfo MediaClipBinariesFolder
        {
            get
            {
                if (mediaClipBinariesFolder == null)
                {
                    var path = Path.Combine(BaseFolder.FullName, MediaClipBinariesFolderName);
                    mediaClipBinariesFolder = new DirectoryInfo(path);
                }
                mediaClipBinariesFolder.Refresh();
                return mediaClipBinariesFolder;
            }
        }

        /// <summary>
        /// Gets the default photo thumbnail image file.
        /// </summary>
        public static FileInfo DefaultPhotoThumbnailFile
        {
            get
            {
                if (defaultPhotoThumbnailFile == null)
                {
                    string path = Path.Combine(BaseFolder.FullName, DefaultPhotoThumbnailFileName);
                    defaultPhotoThumbnailFile = new FileInfo(path);
                    
                }
                // The default thumbnail is written from the application resource whenever it is
                // missing or empty, so a deleted file is recreated on the next access. This
                // assumes the base folder already exists.
                defaultPhotoThumbnailFile.Refresh();
                if (defaultPhotoThumbnailFile.Exists == false
                    || defaultPhotoThumbnailFile.Length == 0)
                {
                    // write default image in base folder
                    using (var stream = FileOperations.Open(defaultPhotoThumbnailFile.FullName, FileMode.Create,
                                                            FileAccess.Write, FileShare.Delete))
                    {
                        var resource = Application.GetResourceStream(ImageProvider.DefaultPhotoThumbnailUri);
                        using (var resourceStream = resource.Stream)
                        {
                            resourceStream.CopyTo(stream);
                        }
                    }
                    defaultPhotoThumbnailFile.Refresh();
                }
                return defaultPhotoThumbnailFile;
            }
        }

        /// <summary>
        /// Gets the default photo thumbnail image uri.
        /// </summary>
        public static Uri DefaultPhotoThumbnailUri
        {
            get 
            { 
                return new Uri(DefaultPhotoThumbnailFile.FullName); 
            }
        }

        /// <summary>
        /// Gets the default small photo thumbnail image file.
        /// </summary>
        public static FileInfo DefaultPhotoSmallThumbnailFile
        {
            get
            {
                if (defaultPhotoSmallThumbnailFile == null)
                {
                    string path = Path.Combine(BaseFolder.FullName, DefaultPhotoSmallThumbnailFileName);
                    defaultPhotoSmallThumbnailFile = new FileInfo(path);

                }
                // Unlike the large thumbnail, this file is never written here, so it may not
                // exist.
                defaultPhotoSmallThumbnailFile.Refresh();
                return defaultPhotoSmallThumbnailFile;
            }
        }

        /// <summary>
        /// Gets the default small photo thumbnail image uri.
        /// </summary>
        public static Uri DefaultPhotoSmallThumbnailUri
        {
            get 
            { 
                return new Uri(DefaultPhotoSmallThumbnailFile.FullName); 
            }
        }
    }
}
