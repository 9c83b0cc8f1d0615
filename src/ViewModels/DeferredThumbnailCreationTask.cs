using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Oops;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;


namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Asynchronously writes a request to process concrete image data on the disc.
    /// </summary>
    /// <seealso cref="CreateImageTask"/>
    internal class DeferredThumbnailCreationTask
        : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// The enumerator is kept between chunks so each call processes one item and resumes at the
        /// next.
        /// </summary>
        private readonly IEnumerator<DeferredThumbnailCreation> itemEnumerator;

        /// <summary>
        /// Initializes a new <see cref="DeferredThumbnailCreationTask"/>.
        /// </summary>
        /// <param name="itemList">The thumbnails to create.</param>
        public DeferredThumbnailCreationTask(IEnumerable<DeferredThumbnailCreation> itemList)
            : base(TaskPriority.TableOfContents)
        {
            itemEnumerator = itemList.GetEnumerator();
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                // An exhausted list returns false, which ends the task.
                if (itemEnumerator.MoveNext() == false)
                    return false;

                var item = itemEnumerator.Current;

                // If the imported thumbnail is missing, the original photo becomes the source; the
                // item is changed in place.
                if (FileOperations.Exists(item.Source) == false)
                    item.Source = item.PhotoInfo.Uri.LocalPath; // fallback

                // When neither file exists the item is skipped silently and the loop moves on.
                if (FileOperations.Exists(item.Source))
                {
                    // Re-use the imported thumbnail, create a new thumbnail with correct size

                    if (OutOfProcess.Default.Invoke<string, string, Size, bool>((source, target, size) => MediaClipHelper.CreateThumbnail(source, target, size), item.Source, item.Target, MediaClipSize.Thumbnail))
                    {
                        // CreateThumbnail may have information about corrupt file (Corrupted.jpg)
                        // In that case, delete image.url (empty string) will result (at least currently)
                        // in creating a new thumbnail where it should be (to fix the select picture bug).
                        // In case of a multi-select, CreateThumbnail result can't be used for other selections
                        // (by means UrlThumb, ThumbnailWidth, ThumbnailHeight)
                        // Current approach: keep things simple.
                        item.PhotoInfo.Photo.UrlThumb = PhotobookViewModel.RemoveExternalPrefix(item.PhotoInfo.Photo.UrlThumb);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                // After any exception the task stops, so the remaining items are not processed.
                return false;
            }
            // True asks for another chunk, so the next item is handled on the following call.
            return true;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // The enumerator is disposed only on explicit disposal, after the base has been
                // disposed.
                itemEnumerator.Dispose();
            }
        }
    }

    internal class DeferredThumbnailCreation
    {
        public PhotoInfo PhotoInfo { get; set; }

        public string Source { get; set; }

        public string Target { get; set; }
    }
}
