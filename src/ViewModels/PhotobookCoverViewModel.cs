namespace Elnolin.Plugins.Photobook.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Ellemex;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Elnolin.Plugins.Photobook.Models;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// Provides access to the cover image.
    /// </summary>
    public class PhotobookCoverViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The URI to the default photobook thumbnail
        /// </summary>
        public static readonly Uri DefaultPhotobookUri = new Uri("pack://application:,,,/Photobook;Component/Resources/Images/DefaultPhotobook.png");

        /// <summary>
        /// The default thumbnail
        /// </summary>
        public static readonly BitmapImage DefaultPhotobookThumbnail =
            ImageProvider.CreateImageSource(DefaultPhotobookUri, false);

        /// <summary>
        /// The URI to the default card thumbnail
        /// </summary>
        public static readonly Uri DefaultCardUri = new Uri("pack://application:,,,/Photobook;Component/Resources/Images/DefaultCard.png");

        /// <summary>
        /// The default thumbnail
        /// </summary>
        public static readonly BitmapImage DefaultCardThumbnail =
            ImageProvider.CreateImageSource(DefaultCardUri, false);

        /// <summary>
        /// The URI to the default calendar thumbnail
        /// </summary>
        public static readonly Uri DefaultCalendarUri = new Uri("pack://application:,,,/Photobook;Component/Resources/Images/DefaultCalendar.png");

        /// <summary>
        /// The default thumbnail
        /// </summary>
        public static readonly BitmapImage DefaultCalendarThumbnail =
            ImageProvider.CreateImageSource(DefaultCalendarUri, false);

        /// <summary>
        /// Must equal the name of the Thumbnail property. SaveImage raises the change under this
        /// string, so renaming the property alone would stop bound views from refreshing.
        /// </summary>
        private readonly ProjectLayout projectLayout;
        private readonly MediaKindExtension mediaKind;
        private const string ThumbnailPropertyName = "Thumbnail";

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotobookCoverViewModel"/> class.
        /// </summary>
        /// <param name="projectLayout">The project layout.</param>
        /// <param name="mediaKind">The media kind of the project.</param>
        public PhotobookCoverViewModel(ProjectLayout projectLayout, MediaKindExtension mediaKind)
        {
            if (projectLayout == null)
            {
                throw new ArgumentNullException("projectLayout");
            }

            this.mediaKind = mediaKind;
            this.projectLayout = projectLayout;

            // Recreating the folder here means later writes into the project folder do not fail on
            // a missing directory.
            if (!this.projectLayout.ProjectFolder.Exists)
            {
                //// Project folder was cleaned up, but file was not, clean up.

                // regenerate project folder
                this.projectLayout.ProjectFolder.Create();
            }
        }

        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        /// <value>The thumbnail.</value>
        public ImageSource Thumbnail
        {
            get
            {
                // Nothing is cached. Each read opens the cover file again, so raising a change for
                // Thumbnail is enough to show a newly saved cover.
                var cover = this.projectLayout.CoverImage;
                if (cover.Exists)
                {
                    // Using FileOperation.OpenRead allows us to find the image
                    // even if it is locked. This is needed because a locked file
                    // is usually locked by us since we keep the project image
                    // locked.
                    using (var stream = FileOperations.OpenRead(cover.FullName))
                    {
                        // The stream is disposed as soon as this returns, so this relies on
                        // CreateImageSource having read everything it needs before returning.
                        return ImageProvider.CreateImageSource(stream);
                    }
                }

                // Card and Calendar have their own defaults. Every other kind, including Photobook
                // and any unknown value, gets the photobook picture.
                if (this.mediaKind == MediaKindExtension.Card)
                {
                    return DefaultCardThumbnail;
                }
                else if (this.mediaKind == MediaKindExtension.Calendar)
                {
                    return DefaultCalendarThumbnail;
                }
                else
                {
                    return DefaultPhotobookThumbnail;
                }
            }
        }

        /// <summary>
        /// Saves the image.
        /// </summary>
        /// <param name="image">The image.</param>
        public void SaveImage(byte[] image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // An empty array would still produce a file that passes the Exists check in Thumbnail,
            // so it is refused before anything is written.
            if (image.Length == 0)
            {
                throw new ArgumentException("Empty image not allowed", "image");
            }

            // WriteAllBytes creates or overwrites the file. The change is only reported after the
            // write succeeds, so a failed write raises no event.
            File.WriteAllBytes(this.projectLayout.CoverImage.FullName, image);
            this.ReportPropertyChanged(ThumbnailPropertyName);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reports the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void ReportPropertyChanged(string propertyName)
        {
            // The event field is null while nobody is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
