using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.PhotoService;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk;

namespace Elnolin.Plugins.Photobook
{
    /// <summary>
    /// Uploads the queued orders in the background, one after the other.
    /// </summary>
    [Export]
    internal class UploadQueueManager
    {
        private readonly object syncRoot = new object();
        private readonly Queue<OrderUploadTask> queue = new Queue<OrderUploadTask>();
        private readonly PhotoServiceProxy photoServiceProxy = new PhotoServiceProxy();
        private bool isRunning;

        public PhotoServiceProxy PhotoServiceProxy
        {
            get { return photoServiceProxy; }
        }

        /// <summary>
        /// The task uploading now; null when none is.
        /// </summary>
        public OrderUploadTask ActiveTask { get; private set; }

        public bool IsEmpty
        {
            get
            {
                lock (syncRoot)
                {
                    return queue.Count == 0 && ActiveTask == null;
                }
            }
        }

        public void EnqueueOrder(OrderUploadTask task)
        {
            lock (syncRoot)
            {
                queue.Enqueue(task);
                if (!isRunning)
                {
                    isRunning = true;
                    ThreadPool.QueueUserWorkItem(state => UploadQueuedOrders());
                }
            }
        }

        /// <summary>
        /// Stops the running upload; its cached files stay for a resume after the next start.
        /// </summary>
        public void AbortActiveUploadTask()
        {
            var activeTask = ActiveTask;
            if (activeTask != null)
            {
                activeTask.Abort();
            }
        }

        /// <summary>
        /// Queues the finalized orders whose upload did not finish before; the others' cached files
        /// are removed. The shop reports their end, as it does for its own orders.
        /// </summary>
        internal void ResumeNotFinishedOrderUploads()
        {
            var shop = CompositionHelper.Default.Container.GetExportedValue<PhotobookShopViewModel>();
            foreach (var layout in OrderUploadLayout.GetNotFinishedOrderUploads())
            {
                var task = new OrderUploadTask(layout);
                task.UploadCompleted += shop.OrderUploadCompleted;
                EnqueueOrder(task);
            }
        }

        private void UploadQueuedOrders()
        {
            while (true)
            {
                OrderUploadTask task;
                lock (syncRoot)
                {
                    if (queue.Count == 0)
                    {
                        ActiveTask = null;
                        isRunning = false;
                        return;
                    }

                    task = queue.Dequeue();
                    ActiveTask = task;
                }

                task.Upload();
            }
        }
    }
}
