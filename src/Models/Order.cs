namespace Elnolin.Plugins.Photobook.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    internal class Order
    {
        private bool finalized;
        private OrderUploadTask uploadTask;
        private bool isUploadCanceled;
        private DateTime expirationDate = DateTime.MinValue;

        /// <summary>
        /// Returns a new instance of the <see cref="Order"/> class
        /// </summary>
        /// <param name="id">Order id</param>
        /// <param name="photobookName">Photobook name</param>
        /// /// <param name="twoLetterIsoRegionName">the order's 2 letter ISO region name</param>
        /// <param name="photoInfos">Photo infos</param>
        /// <param name="coverThumbnailImageFile">Cover image file</param>
        public Order(string id, string photobookName, string twoLetterIsoRegionName,
            IEnumerable<PhotoInfo> photoInfos, string coverThumbnailImageFile)
        {
            Id = id;
            PhotobookName = photobookName;
            TwoLetterIsoRegionName = twoLetterIsoRegionName;
            PhotoInfos = photoInfos;
            CoverThumbnailImageFile = coverThumbnailImageFile;
        }

        /// <summary>
        /// Gets or sets the date when order expires on the server.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        /// <summary>
        /// Gets the order id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the photobook name
        /// </summary>
        public string PhotobookName { get; private set; }

        /// <summary>
        /// Gets the 2 letter ISO region name that specifies the shoppig cart where the order should be ordered.
        /// </summary>
        public string TwoLetterIsoRegionName { get; private set; }

        /// <summary>
        /// Gets the photo infos
        /// </summary>
        public IEnumerable<PhotoInfo> PhotoInfos { get; private set; }

        /// <summary>
        /// Gets the cover thumbnail image file
        /// </summary>
        public string CoverThumbnailImageFile { get; private set; }

        /// <summary>
        /// Gets or sets the order upload URL template
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "It is just a template")]
        public string UploadUrlTemplate { get; set; }

        /// <summary>
        /// Gets or sets the language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets if the order is finalized and only commit is missing
        /// </summary>
        public bool Finalized
        {
            get { return finalized; }

            set
            {
                // The finalized flag is copied to the task on each change, so order and task stay
                // in sync.
                finalized = value;

                if (UploadTask != null)
                    UploadTask.OrderFinalized = finalized;
            }
        }

        /// <summary>
        /// Gets or sets the upload task.
        /// </summary>
        public OrderUploadTask UploadTask
        {
            get { return uploadTask; }
            set
            {
                // A newly assigned task takes over the current finalized state at once.
                uploadTask = value;
                if (uploadTask != null)
                    uploadTask.OrderFinalized = finalized;
            }
        }

        /// <summary>
        /// Gets if the order has been canceled
        /// </summary>
        public bool IsUploadCanceled
        {
            get
            {
                // Once the task reports Canceled, the flag stays true even if the task is later
                // replaced or cleared.
                if (UploadTask != null && UploadTask.Status == OrderUploadTaskStatus.Canceled)
                {
                    isUploadCanceled = true;
                }

                return isUploadCanceled;
            }

            private set { isUploadCanceled = value; }
        }
        
        /// <summary>
        /// Cancels the upload.
        /// </summary>
        public void CancelUpload()
        {
            // The flag is set before any server call, so the order counts as canceled even if that
            // call throws.
            IsUploadCanceled = true;

            if (UploadTask != null)
            {
                UploadTask.CancelUpload();
            }
            else
            {
                // With no upload task running, the order is deleted from the server directly by
                // its id.
                OrderUploadTask.DeleteOrderFromServer(Id);
            }
        }
    }
}
