using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.PhotoService;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.ViewModels;

namespace Elnolin.Plugins.Photobook
{
    /// <summary>
    /// Uploads the cached assets of one order to the photo service, one at a time. Each uploaded asset
    /// is recorded in the order's order.xml, so an upload that stops resumes where it stopped.
    /// </summary>
    internal class OrderUploadTask
    {
        private readonly OrderUploadLayout layout;
        private readonly PhotoServiceProxy photoServiceProxy = new PhotoServiceProxy();
        private int isCompleted;
        private volatile bool isCanceled;
        private volatile bool isAborted;

        /// <summary>
        /// Must be created on the UI thread; its progress is shown there once the thread is free.
        /// </summary>
        public OrderUploadTask(OrderUploadLayout layout)
        {
            if (layout == null)
                throw new ArgumentNullException("layout");

            this.layout = layout;
            UploadProgress = new UploadProgress
            {
                Description = Strings.IDS_PHOTOBOOKPLUGIN_NAME_UPLOAD.Replace("[PROJECT_NAME]", layout.PhotobookName)
            };
            UploadProgress.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UploadProgress.Show));
        }

        /// <summary>
        /// Raised once, when the upload succeeded, was canceled or stopped. A cancel raises it on the
        /// canceling thread, after CancelUpload returned; the other ends may come from a worker thread.
        /// </summary>
        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        public OrderUploadTaskStatus Status { get; private set; }

        public UploadProgress UploadProgress { get; private set; }

        public OrderUploadLayout Order
        {
            get { return layout; }
        }

        public string PhotobookName
        {
            get { return layout.PhotobookName; }
        }

        public DateTime ExpirationDate
        {
            get { return layout.ExpirationDate; }
        }

        /// <summary>
        /// Only a finalized order is resumed after a restart; the flag is saved at once.
        /// </summary>
        public bool OrderFinalized
        {
            get { return layout.OrderFinalized; }
            set
            {
                lock (layout)
                {
                    layout.OrderFinalized = value;
                    layout.SaveAssetUploadInfo();
                }
            }
        }

        public static void DeleteOrderFromServer(string orderId)
        {
            new PhotoServiceProxy().DeleteOrder(orderId);
        }

        /// <summary>
        /// Stops the upload for good: the running request is aborted, the order is deleted on the
        /// service, the cached files are removed and the upload completes as canceled, posted to the
        /// canceling thread's dispatcher.
        /// </summary>
        public void CancelUpload()
        {
            isCanceled = true;
            photoServiceProxy.CancelUpload();
            DeleteOrderFromServer(layout.OrderId);
            lock (layout)
            {
                layout.RemoveOrderUploadCacheFolder();
            }

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Complete(OrderUploadTaskStatus.Canceled)));
        }

        /// <summary>
        /// Stops the upload and keeps the cached files, so that it resumes after a restart.
        /// </summary>
        internal void Abort()
        {
            isAborted = true;
            photoServiceProxy.CancelUpload();
            if (Status != OrderUploadTaskStatus.InProgress)
            {
                Complete(OrderUploadTaskStatus.Aborted);
            }
        }

        /// <summary>
        /// Uploads every asset not yet uploaded, then asks the service which assets it still misses
        /// and uploads those once more. Runs on the upload queue's thread; a canceled upload stops
        /// without completing, as the cancel completes it.
        /// </summary>
        internal void Upload()
        {
            if (isCanceled || isAborted)
                return;

            Status = OrderUploadTaskStatus.InProgress;
            var result = OrderUploadTaskStatus.AbortedDueToError;
            for (int round = 0; round < 2 && !isCanceled && !isAborted; round++)
            {
                UploadPendingAssets();
                if (isCanceled || isAborted)
                    break;

                var missingAssets = photoServiceProxy.GetMissingAssets(layout.OrderId);
                if (missingAssets == null)
                    break;

                var missing = missingAssets.ToList();
                lock (layout)
                {
                    foreach (var asset in layout.GetAssets().Where(asset => missing.Contains(asset.AssetId)))
                    {
                        asset.SuccessfullyUploaded = false;
                    }

                    layout.SaveAssetUploadInfo();
                }

                if (missing.Count == 0)
                {
                    result = OrderUploadTaskStatus.SuccessfullyCompleted;
                    break;
                }
            }

            if (isCanceled)
            {
                return;
            }

            if (isAborted)
            {
                result = OrderUploadTaskStatus.Aborted;
            }
            else if (result == OrderUploadTaskStatus.SuccessfullyCompleted)
            {
                lock (layout)
                {
                    layout.RemoveOrderUploadCacheFolder();
                }

                UploadProgress.Description = Strings.IDS_PHOTOBOOKPLUGIN_UPLOAD_FINISHED_SUCCESSFULLY;
                UploadProgress.IsSuccessfullyDone = true;
            }

            Complete(result);
        }

        private void UploadPendingAssets()
        {
            foreach (var asset in layout.GetAssets().Where(asset => !asset.SuccessfullyUploaded))
            {
                if (isCanceled || isAborted)
                    return;

                try
                {
                    var uploadUrl = new Uri(String.Format(CultureInfo.InvariantCulture, layout.UploadUrlTemplate, asset.AssetId));
                    using (var assetData = File.OpenRead(asset.CachedFileName))
                    {
                        photoServiceProxy.UploadAsset(uploadUrl, assetData);
                    }

                    asset.SuccessfullyUploaded = true;
                }
                catch (IOException ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                catch (WebException)
                {
                    // Traced by the proxy; the asset stays to be uploaded.
                }

                lock (layout)
                {
                    layout.SaveAssetUploadInfo();
                }

                long total = layout.TotalAssetsSize;
                UploadProgress.TotalProgress = total == 0 ? 0 : (int)(100 * layout.UploadedAssetsSize / total);
            }
        }

        private void Complete(OrderUploadTaskStatus status)
        {
            if (Interlocked.Exchange(ref isCompleted, 1) == 1)
                return;

            Status = status;
            Trace.TraceInformation("Upload of order {0} ended: {1}", layout.OrderId, status);
            var handler = UploadCompleted;
            if (handler != null)
            {
                handler(this, new UploadCompletedEventArgs(this));
            }
        }
    }

    internal class UploadCompletedEventArgs : EventArgs
    {
        public UploadCompletedEventArgs(OrderUploadTask completedTask)
        {
            CompletedTask = completedTask;
        }

        public OrderUploadTask CompletedTask { get; private set; }
    }
}
