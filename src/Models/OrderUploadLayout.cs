/*
 * Keeps an on-disk record of an order upload, so an upload can be found again and resumed. Each
 * order gets a cache folder under the media library (UploadCache/OrderId) holding order.xml and
 * one converted JPEG per asset. CopyAssets fills the asset list, writes order.xml, exports each
 * asset out of process and writes order.xml again with the new sizes. GetNotFinishedOrderUploads
 * scans the cache folders at a later start, rebuilding instances through LoadOrderFromInfoFileName
 * and deleting folders it cannot use. RemoveOrderUploadCacheFolder sets a flag so that later
 * SaveAssetUploadInfo calls do not recreate the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Oops;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.ViewModels;

namespace Elnolin.Plugins.Photobook.Models
{
    /// <summary>
    /// Layout-Template to upload an order (asset will be transferred one by one)
    /// </summary>
    class OrderUploadLayout : DependencyObject
    {
        /// <summary>
        /// Folder created under the media library's default folder; BaseFolder combines the two.
        /// </summary>
        private const string ProjectBaseFolderName = @"ObviRix.Photobooks";
        /// <summary>
        /// Looked for in every order cache folder; a folder without it is treated as unusable.
        /// </summary>
        private const string OrderInfoFileName = @"order.xml";

        /// <summary>
        /// Null until CopyAssets or a load from order.xml sets it; several members return 0 or do
        /// nothing while it is null.
        /// </summary>
        private AssetUploadInfo[] assets;
        /// <summary>
        /// Set only after the cache folder is deleted, and checked by SaveAssetUploadInfo.
        /// </summary>
        private bool uploadWasRemoved;
        /// <summary>
        /// Both static paths are worked out on first use and shared by all instances.
        /// </summary>
        private static string baseFolder;
        private static string uploadCacheFolder;
        private DirectoryInfo orderUploadCacheFolder;
        private string assetUploadInfoFile;
        /// <summary>
        /// Cached sum of asset sizes; zero means it has not been worked out yet.
        /// </summary>
        private long totalFilesSize;

        /// <summary>
        /// Id of order
        /// </summary>
        public string OrderId { get; private set; }

        /// <summary>
        /// Name of photobook
        /// </summary>
        public string PhotobookName { get; private set; }

        /// <summary>
        /// Template for order uploads (use it with XmlPostRequest)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "It is just a template")]
        public string UploadUrlTemplate { get; set; }

        /// <summary>
        /// Expiration date of order
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Get the two-letter Country Code (ISO 3166 Two-Letter Country Code)
        /// </summary>
        public string TwoLetterIsoRegionName { get; set; }

        /// <summary>
        /// Gets or sets the two-letter name (ISO 639-1)
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderUploadLayout"/> class
        /// </summary>
        public OrderUploadLayout()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderUploadLayout"/> class
        /// </summary>
        /// <param name="order"><see cref="Order"/> to upload</param>
        public OrderUploadLayout(Order order)
        {
            // Copies the order's fields. The asset list stays null until CopyAssets runs.
            if (order == null)
                throw new ArgumentNullException("order");
            OrderId = order.Id;
            ExpirationDate = order.ExpirationDate;
            PhotobookName = order.PhotobookName;
            UploadUrlTemplate = order.UploadUrlTemplate;
            CoverThumbnailImageFile = order.CoverThumbnailImageFile;
            TwoLetterIsoRegionName = order.TwoLetterIsoRegionName;
            Language = order.Language;
        }

        /// <summary>
        /// Returns false when the cache folder or order.xml is missing. Errors from opening or
        /// deserializing the file are passed on to the caller. Because the paths are cached,
        /// OrderId must be set before this runs, and changing OrderId here does not move the
        /// folder.
        /// </summary>
        private bool LoadOrderFromInfoFileName()
        {
            bool isOk = false;
            if (OrderUploadCacheFolder.Exists)
            {
                if (Ellemex.Library.FileOperations.Exists(AssetUploadInfoFile))
                {
                    // FileShare.Read lets other readers open order.xml at the same time, but not
                    // writers.
                    using (FileStream stream = new FileStream(AssetUploadInfoFile,
                                                              FileMode.Open,
                                                              FileAccess.Read,
                                                              FileShare.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(OrderUploadLayoutSerializeHelper));
                        var order = (OrderUploadLayoutSerializeHelper)serializer.Deserialize(stream);
                        this.OrderId = order.OrderId;
                        this.assets = order.Assets;
                        this.UploadUrlTemplate = order.UploadUrlTemplate;
                        this.ExpirationDate = order.ExpirationDate;
                        this.OrderFinalized = order.OrderFinalized;
                        this.PhotobookName = order.PhotobookName;
                        this.CoverThumbnailImageFile = order.CoverThumbnailImageFile;
                        // The XML stores the country code under the name Region.
                        this.TwoLetterIsoRegionName = order.Region;
                        this.Language = order.Language;
                        isOk = true;
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// Search for not finished uploads
        /// </summary>
        /// <returns>OrderUploadLayout</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static OrderUploadLayout[] GetNotFinishedOrderUploads()
        {
            var notFinishedOrderUploads = new List<OrderUploadLayout>();
            // Returns only folders whose order.xml loads and has OrderFinalized set. Folders with
            // no order.xml, or whose order is not finalized, are deleted with everything in them.
            // If a load or delete throws, the error is traced and the folder is left on disk and
            // left out of the result.
            if (Directory.Exists(UploadCacheFolder))
            {
                string[] orderCachePaths = Directory.GetDirectories(UploadCacheFolder);
                foreach (var folder in orderCachePaths)
                {
                    try
                    {
                        bool isOk = false;

                        string[] uploadInfoFile = Directory.GetFiles(folder, OrderInfoFileName);
                        if (uploadInfoFile.Length > 0)
                        {
                            string folderName = Path.GetFileName(folder);
                            // The folder name serves as OrderId so that OrderUploadCacheFolder
                            // resolves to this same folder. ExpirationDate is only a placeholder,
                            // and the load overwrites both values.
                            var orderUpload = new OrderUploadLayout {OrderId = folderName, ExpirationDate = DateTime.MaxValue};
                            if (orderUpload.LoadOrderFromInfoFileName() && orderUpload.OrderFinalized)
                            {
                                isOk = true;
                                notFinishedOrderUploads.Add(orderUpload);
                            }
                        }
                        if (!isOk)
                        {
                            Directory.Delete(folder, true);
                        }
                    }
                    catch (Exception ex) // the order is removed from the list
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
            return notFinishedOrderUploads.ToArray();
        }

        /// <summary>
        /// Gets the uploads base sub folder
        /// Ex: [MediaLibraryFolder] / ObviRix.Photobooks
        /// </summary>
        public static string BaseFolder
        {
            get
            {
                if (baseFolder == null)
                {
                    // Example: a library folder of C:\Lib gives C:\Lib\ObviRix.Photobooks.
                    baseFolder = Path.Combine(Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder, ProjectBaseFolderName);
                }
                return baseFolder;
            }
        }

        /// <summary>
        /// Gets the uploads cache folder
        /// "Ex: [MediaLibraryFolder] / ObviRix.Photobooks / UploadCache"
        /// </summary>
        public static string UploadCacheFolder
        {
            get
            {
                if (uploadCacheFolder == null)
                {
                    // Example: C:\Lib\ObviRix.Photobooks\UploadCache.
                    uploadCacheFolder = Path.Combine(BaseFolder, "UploadCache");
                }
                return uploadCacheFolder;
            }
        }

        /// <summary>
        /// Gets the cache folder of the order
        /// "Ex: [MediaLibraryFolder] / ObviRix.Photobooks / UploadCache / OrderId"
        /// </summary>
        public DirectoryInfo OrderUploadCacheFolder
        {
            get
            {
                if (orderUploadCacheFolder == null)
                {
                    // The path matches UploadCacheFolder\OrderId. It is cached on first read, so
                    // the OrderId at that moment decides the folder for the life of the instance.
                    string path = Path.Combine(BaseFolder, Path.Combine("UploadCache", OrderId));
                    orderUploadCacheFolder = new DirectoryInfo(path);
                }
                // Refresh is needed so that Exists reflects folders created or deleted since the
                // last read.
                orderUploadCacheFolder.Refresh();
                return orderUploadCacheFolder;
            }
        }

        private string AssetUploadInfoFile
        {
            get
            {
                if (assetUploadInfoFile == null)
                {
                    // Cached the first time it is read, using the folder path as it was then.
                    assetUploadInfoFile = Path.Combine(OrderUploadCacheFolder.FullName, OrderInfoFileName);
                }
                return assetUploadInfoFile;
            }
        }

        public string CoverThumbnailImageFile { get; set; }

        public BitmapFrame CoverThumbnailImage {
            get
            {
                // Returns null when no file is set or the file is missing, so callers need to
                // handle a missing cover.
                if (File.Exists(CoverThumbnailImageFile))
                {
                    return BitmapFrame.Create(new Uri(CoverThumbnailImageFile));
                }
                return null;
            }
        }
        public bool OrderFinalized { get; set; }

        public void SaveAssetUploadInfo()
        {
            // Does nothing before the asset list exists or after the cache folder was removed.
            // Without the flag check, a save after removal would recreate the folder.
            if (assets != null && !uploadWasRemoved)
            {
                if (OrderUploadCacheFolder.Exists == false)
                {
                    OrderUploadCacheFolder.Create();
                }

                // FileMode.Create overwrites any earlier order.xml, so the file always holds the
                // current state.
                using (FileStream stream = new FileStream(AssetUploadInfoFile,
                                                          FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(OrderUploadLayoutSerializeHelper));

                    serializer.Serialize(stream, new OrderUploadLayoutSerializeHelper()
                                                     {
                                                         OrderId = OrderId,
                                                         Assets = GetAssets(),
                                                         UploadUrlTemplate = UploadUrlTemplate,
                                                         ExpirationDate = ExpirationDate,
                                                         OrderFinalized =  OrderFinalized,
                                                         PhotobookName = PhotobookName,
                                                         CoverThumbnailImageFile = CoverThumbnailImageFile,
                                                         Region = TwoLetterIsoRegionName,
                                                         Language = Language
                                                     });
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void RemoveOrderUploadCacheFolder()
        {
            try
            {
                // Errors at any step, including the final folder delete, are traced and swallowed,
                // so callers never see an exception from this method.
                if (OrderUploadCacheFolder.Exists)
                {
                    if (File.Exists(AssetUploadInfoFile))
                    {
                        try
                        {
                            // order.xml is deleted first, so a folder that outlives a partial
                            // cleanup is deleted by the next GetNotFinishedOrderUploads scan.
                            File.Delete(AssetUploadInfoFile);
                        }
                        catch (Exception ex)
                        // the file can be locked by an other one due the reffence file feature of MediaClip
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                    string[] files = Directory.GetFiles(OrderUploadCacheFolder.FullName);
                    foreach (string file in files)
                    {
                        try
                        {
                            // Resetting the attributes to Normal lets read-only files be deleted.
                            // A file that still fails is traced and skipped.
                            File.SetAttributes(file, FileAttributes.Normal);
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        // the file can be locked by an other one due the reffence file feature of MediaClip
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                    // DirectoryInfo.Delete without the recursive flag fails if a file survived
                    // above. In that case the outer catch traces the error and uploadWasRemoved
                    // stays false.
                    OrderUploadCacheFolder.Delete();
                    uploadWasRemoved = true;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        public AssetUploadInfo GetAssetUploadInfo(string assetId)
        {
            if (assetId == null)
                throw new ArgumentNullException("assetId");
            // Single throws if no asset, or more than one asset, has this id. It also throws when
            // the asset list has not been set.
            return assets.Single(item => item.AssetId == assetId);
        }

        public AssetUploadInfo[] GetAssets()
        {
            // Returns the internal array itself, so changes callers make to its entries are
            // written by the next SaveAssetUploadInfo.
            return assets;
        }

        /// <summary>
        /// Gets the total size of the asset files in bytes
        /// It will zero if <see cref="CopyAssets"/> was not called before.
        /// </summary>
        public long TotalAssetsSize
        {
            get
            {
                // Summed only while the cached value is zero; after that the first non-zero total
                // is kept. Example: sizes of 100 and 250 give 350. If every size is zero, the sum
                // is recomputed on each read.
                if (totalFilesSize == 0 && assets != null)
                {
                    foreach(var asset in assets)
                    {
                        totalFilesSize += asset.Size;
                    }
                }
                return totalFilesSize;
            }
        }

        /// <summary>
        /// Gets the total size of the uploaded asset files in bytes
        /// </summary>
        public long UploadedAssetsSize
        {
            get 
            {
                if(assets == null)
                {
                    return 0;
                }
                // Example: assets of 100 and 250 bytes where only the first is marked uploaded
                // give 100.
                return assets.Where(asset => asset.SuccessfullyUploaded).Sum(asset => asset.Size);
            }
        }

        internal void CopyAssets(Order order, IDictionary<string, string> assetsFilenames, UploadProgress uploadProgress)
        {
            if (OrderUploadCacheFolder.Exists == false)
                OrderUploadCacheFolder.Create();
            // This local list hides the field; this.assets is written from it below.
            var assets = new List<AssetUploadInfo>(assetsFilenames.Count);
            foreach (var keyValuePair in assetsFilenames)
            {
                // Each cached copy is named after its asset id inside the order folder, so ids
                // must be unique and valid as file names.
                string cachedFileName = Path.Combine(OrderUploadCacheFolder.FullName, keyValuePair.Key); // asset id
                // The starting size is the original file's length. It is replaced by the exported
                // JPEG's length after conversion.
                var info = new AssetUploadInfo(keyValuePair.Key, cachedFileName, keyValuePair.Value, new FileInfo(keyValuePair.Value).Length);
                assets.Add(info);
            }
            this.assets = assets.ToArray();
            // order.xml is written before any export, so an interrupted run still leaves a record
            // of the assets.
            SaveAssetUploadInfo();
            int total = 0;
            foreach(var asset in this.assets)
            {
                // Cancellation is checked before each asset. The cache folder is removed and the
                // method returns without the final save.
                if(order.IsUploadCanceled)
                {
                    RemoveOrderUploadCacheFolder();
                    return;
                }
                try
                {
                    // out of process because the export can crash
                    OutOfProcess.Default.Invoke<string, string>(MediaClipHelper.ExportToJpeg, asset.OriginalFileName, asset.CachedFileName);
                    asset.Size = new FileInfo(asset.CachedFileName).Length;
                }
                catch(Exception ex)
                {
                    // Any failure in the export or the size read is thrown as
                    // FileCorruptedException carrying the original file name, and the loop stops.
                    throw new FileCorruptedException(ex, asset.OriginalFileName);
                }
                if (uploadProgress != null)
                {
                    // Integer percent of assets done; for 3 assets this gives 33, 66, then 100.
                    uploadProgress.TotalProgress = (100 * ++total) / this.assets.Count();
                }
            }
            // The second save records the exported sizes that TotalAssetsSize and
            // UploadedAssetsSize read.
            SaveAssetUploadInfo();
        }
    }

    /// <summary>
    /// Flat shape written to and read from order.xml; XmlType makes the serializer use the type
    /// name Layout in the XML.
    /// </summary>
    [XmlType("Layout")]
    public class OrderUploadLayoutSerializeHelper
    {
        /// <summary>
        /// Gets or sets the Id of the order
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// Name of photobook
        /// </summary>
        public string PhotobookName { get; set; }

        public string CoverThumbnailImageFile { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="AssetUploadInfo"/> objects containing
        /// photos relevant information
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It is only a helper")]
        public AssetUploadInfo[] Assets { get; set; }

        /// <summary>
        /// Template for order uploads (use it with XmlPostRequest)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "It is just a template")]
        public string UploadUrlTemplate { get; set; }

        /// <summary>
        /// Gets or sets the expiration date
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets whether the order is finalized or not
        /// </summary>
        public bool OrderFinalized { get; set; }

        /// <summary>
        /// Gets the two-letter Country Code (ISO 3166 Two-Letter Country Code)
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// Gets or sets the two-letter name (ISO 639-1)
        /// </summary>
        public string Language { get; set; }
    }

    /// <summary>
    /// Defines data about an asset's upload
    /// </summary>
    public class AssetUploadInfo
    {
        /// <summary>
        /// XmlSerializer needs the public settable properties and the parameterless constructor
        /// below to round-trip these entries.
        /// </summary>
        public string AssetId { get; set; }
        public string CachedFileName { get; set; }
        public string OriginalFileName { get; set; }
        /// <summary>
        /// Holds the original length at first and the cached JPEG's length after export; both size
        /// totals sum this value.
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// Read by UploadedAssetsSize and persisted in order.xml with the rest of the entry.
        /// </summary>
        public bool SuccessfullyUploaded { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetUploadInfo"/> class
        /// </summary>
        public AssetUploadInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetUploadInfo"/> class
        /// </summary>
        /// <param name="assetId">Id of asset</param>
        /// <param name="cachedFileName">Name of cached file</param>
        /// <param name="originalFileName">Name of original file</param>
        /// <param name="size">size of file on disc</param>
        public AssetUploadInfo(string assetId, string cachedFileName, string originalFileName, long size)
        {
            AssetId = assetId;
            CachedFileName = cachedFileName;
            OriginalFileName = originalFileName;
            Size = size;
        }
    }

    [Serializable]
    public sealed class FileCorruptedException : Exception
    {
        public string CorruptedFileName { get; private set; }

        public FileCorruptedException()
        {
        }

        public FileCorruptedException(string message) : base(message)
        {
        }

        public FileCorruptedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor stores the file name, which makes the Message override below replace
        /// the base message.
        /// </summary>
        public FileCorruptedException(Exception innerException, string fileName) : base(String.Format(System.Globalization.CultureInfo.CurrentCulture, "File '{0}' corrupted", fileName), innerException)
        {
            CorruptedFileName = fileName;
        }

        private FileCorruptedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Reads the key that GetObjectData writes, so the file name survives serialization.
            CorruptedFileName = info.GetString("CorruptedFileName");
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CorruptedFileName", this.CorruptedFileName);
        }

        public override string Message
        {
            get
            {
                // With no file name, the base message is returned; otherwise the message is
                // rebuilt from the name on each read.
                if(string.IsNullOrEmpty(CorruptedFileName))
                    return base.Message;
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "File '{0}' is corrupt", CorruptedFileName);
            }
        }
    }
}
