using System;
using System.IO;
using System.Net.Cache;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Ellemex.Framework.MediaLibrary.Core;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Oops;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Asynchronously writes a request to process concrete image data on the disc.
    /// </summary>
    internal class CreateImageTask : Task
    {
        private readonly FileInfo fileInfo; 
        private readonly PhotoInfo photoInfo;
        private readonly PhotobookViewModel owner;
        private readonly LoadImageRequest request;


        /// <summary>
        /// Initializes a new <see cref="CreateImageTask"/>.
        /// </summary>
        /// <param name="owner"><see cref="ViewModels.PhotobookViewModel"/>.</param>
        /// <param name="fileInfo">The target file to write to.</param>
        /// <param name="photoInfo">The photo object.</param>
        /// <param name="request">The initial request.</param>
        public CreateImageTask(PhotobookViewModel owner, FileInfo fileInfo, PhotoInfo photoInfo, LoadImageRequest request)
            : base(TaskPriority.Medium)
        {
            // Targets in the thumbnail folder are raised to TableOfContents priority; every other
            // target keeps Medium.
            if (fileInfo.Directory.FullName == owner.ProjectLayout.ThumbnailFolder.FullName)
                Priority = TaskPriority.TableOfContents;

            this.owner = owner;
            this.fileInfo = fileInfo;
            this.photoInfo = photoInfo;
            this.request = request;
        }

        /// <summary>
        /// Processes a concrete image request.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            // Any exception is traced and answered as an error, so the request is not left
            // waiting.
            try
            {
                // only create thumbnails for import
                if (fileInfo.Directory.FullName == owner.ProjectLayout.ThumbnailFolder.FullName)
                {
                    CreateThumbnail();
                }
                else
                {
                    CreateWebImage();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                this.request.BeginReply(this.owner, LoadImageResult.CreateErrorResult(ex.Message));
            }
            // Returning false ends the task after a single chunk.
            return false;
        }

        /// <summary>
        /// Creates a smaller thumbnail from (exisiting) smm thumbnail.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CreateThumbnail()
        {
            // A previously written web image with the same file name serves as the second-choice
            // source.
            FileInfo large = new FileInfo(Path.Combine(this.owner.ProjectLayout.ImagesFolder.FullName, this.fileInfo.Name));

            // Sources are tried in order: the library's large thumbnail, then the existing web
            // image, then the original photo.
            Uri source = ThumbnailExtractor.CreateThumbnailWithSmm(photoInfo.ObjectId, ThumbnailSize.Large, this.photoInfo.FileModificationTime, ThumbnailExtraction.KeepExisting) ??
                (large.Exists ? new Uri(large.FullName, UriKind.Absolute) : this.photoInfo.Uri);
            try
            {
                // The resize runs in a separate process, so a crash or memory blow-up while
                // decoding cannot take down this process.
                if (!OutOfProcess.Default.Invoke<string, string, Size, bool>((sourcePath, target, size) => MediaClipHelper.CreateThumbnail(sourcePath, target, size), source.LocalPath, this.fileInfo.FullName, MediaClipSize.Thumbnail))
                {
                    
                    this.request.BeginReply(
                        this.owner, LoadImageResult.CreateErrorResult("Creating MediaClip thumbnail failed."));

                    return;
                }
            }
            // Catch IO-Exceptions to reply an error result
            catch (Exception ex)
            {
                // This assumes the real failure arrives as the inner exception of the
                // out-of-process call.
                var inner = ex.InnerException;
                // On out-of-memory no error is sent; control falls through to the success reply,
                // so the UI shows an empty image.
                if (inner is OutOfMemoryException)
                {
                    //On out of memory exception, do nothing as empty image will be shown.
                    // As per ThinkTank idea 1194
                }
                else if (inner.IsIORelatedException())
                {
                    this.request.BeginReply(
                        this.owner, LoadImageResult.CreateErrorResult(ex.Message));

                    return;
                }
                else
                {
                    // If MediaClip failed, empty object
                    MHStackTrace.Instance.Trace(ex);
                }
            }

            // Apart from the IO and failed-call paths, this reply always reports success, even
            // when creation threw.
            this.request.BeginReply(
                        this.owner, LoadImageResult.CreateSuccessResult(new Uri(this.fileInfo.FullName, UriKind.Absolute).AbsoluteUri));
        }



        /// <summary>
        /// Creates a smaller, crop/resized version of the original photo.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CreateWebImage()
        {
            // The fallback runs only when the original photo could not be converted for a reason
            // other than IO.
            bool needSmmThumbnailFallback = false;

            try
            {
                //Create MediaClip thumbnail

                if (!OutOfProcess.Default.Invoke<string, string, Size, bool>((source, target, size) => MediaClipHelper.CreateThumbnail(source, target, size), this.photoInfo.Uri.LocalPath, this.fileInfo.FullName, MediaClipSize.Web))
                {
                    // A false return from the separate process is treated like an exception and
                    // triggers the fallback.
                    needSmmThumbnailFallback = true;
                }
            }
            // Catch IO-Exceptions to reply an error result
            catch (Exception ex)
            {
                var inner = ex.InnerException;
                if (inner is OutOfMemoryException)
                {
                    // Fall back to SMM if OutOfMemoryEx as per ThinkTank idea 1194
                    needSmmThumbnailFallback = true;
                }
                else if (inner.IsIORelatedException())
                {
                    // IO failures are reported directly because retrying from the library's
                    // thumbnail would hit the same file problem.
                    this.request.BeginReply(
                        this.owner, LoadImageResult.CreateErrorResult(ex.Message));
                    
                    return;
                }
                else
                {
                    // If MediaClip failed, log exception and create fallback thumbnail
                    MHStackTrace.Instance.Trace(ex);

                    // Fall back to SMM if result is null
                    needSmmThumbnailFallback = true;
                }
            }

            // The fallback resizes the library's VeryLarge thumbnail to web size instead of the
            // original photo.
            if (needSmmThumbnailFallback)
            {
                Uri imageUri = ThumbnailExtractor.CreateThumbnailWithSmm(
                    this.photoInfo.ObjectId,
                    ThumbnailSize.VeryLarge,
                    this.photoInfo.FileModificationTime,
                    ThumbnailExtraction.KeepExisting);
                // A null from the library means no thumbnail exists, so there is nothing left to
                // try.
                if (imageUri == null)
                {
                    // As SMM fallback is also null, there is no photo left
                    this.request.BeginReply(
                        this.owner, LoadImageResult.CreateErrorResult("Large thumbnail not availble in SMM. Fallback failed."));
                    
                    return;
                }

                if (!OutOfProcess.Default.Invoke<string, string, Size, bool>((source, target, size) => MediaClipHelper.CreateThumbnail(source, target, size), imageUri.LocalPath, this.fileInfo.FullName, MediaClipSize.Web))
                {
                    this.request.BeginReply(
                        this.owner, LoadImageResult.CreateErrorResult("Creating MediaClip specific image from large SMM thumbnail failed."));

                    return;
                }
            }

            this.request.BeginReply(
                        this.owner, LoadImageResult.CreateSuccessResult(new Uri(this.fileInfo.FullName, UriKind.Absolute).AbsoluteUri));
        }
    }
}
