/*
 * Downloads a cloud photo to a temporary file on a pool thread, then passes that file to
 * ImageSourceProvider.Load, which makes the project's copy and sets the request's URL. A failed
 * download is traced and its message is set on the request instead.
 */
using System;
using System.IO;
using System.Net;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Helper;
using Elnolin.Plugins.Photobook.Models;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Makes the project's copy of a photo that lives in a cloud: downloads it, then makes the copy
    /// the editor asked for.
    /// </summary>
    internal class CloudImageProvider
    {
        private readonly ProjectLayout projectLayout;

        public CloudImageProvider(ProjectLayout projectLayout)
        {
            if (projectLayout == null) throw new ArgumentNullException("projectLayout");

            this.projectLayout = projectLayout;
        }

        public void StartBackgroundLoading(string url, Uri imageUri, LoadImageRequest request)
        {
            CustomThreadPool.QueueUserWorkItem(() =>
            {
                // Path.GetTempFileName creates the empty file, and the finally deletes it whether
                // or not the download and the copy succeed.
                string download = Path.GetTempFileName();
                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadFile(imageUri, download);
                    }

                    // Overwrite is true, so an existing copy is replaced with one made from the
                    // fresh download.
                    ImageSourceProvider.Load(url, download, request, projectLayout, true);
                }
                catch (WebException ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    request.ErrorMessage = ex.Message;
                }
                finally
                {
                    File.Delete(download);
                }
            });
        }
    }
}
