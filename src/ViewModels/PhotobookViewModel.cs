/*
 * Manages one photobook, calendar or greeting-card project, which is kept as a slideshow record in
 * the local media library and as a project folder on disk, and connects that record, the project
 * XML and the editor's project reader. The assets dictionary, keyed by library file key, holds the
 * photos the project currently knows. LoadAssets rebuilds it, and the Begin* methods add, refresh
 * or remove entries on the library adapter's worker and then post results back to the dispatcher
 * of the thread that called them. Save writes the editor's document to disk and then reconciles
 * the slideshow-file rows through UpdateDatabase. Instant books are built from a downloaded
 * template by the nested InstantBook class. Drag-drop, device import and cloud download all end in
 * AddSelectedFilesToPhotoBook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.DeviceOperations;
using Elnolin.Helper;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.PhotoService;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using File = Ellemex.Framework.MediaLibrary.File;
using IOExtensions = Ellemex.Library.Extensions.IOExtensions;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    public class PhotobookViewModel : DispatcherObject, INotifyPropertyChanged, IGroupableItem, IProjectInfoProvider, INamedItem, ICheckableDropTarget, IDropTarget, IAddToApplicable
    {
        /// <summary>
        /// Marker that LoadImage and BeginLoadImage expect at the start of image URLs;
        /// RemoveExternalPrefix strips it before the rest is parsed as an absolute URI.
        /// </summary>
        private const string ExternalResourceUriPrefix = "{external}";
        /// <summary>
        /// Added to SlideshowKey to form the download category that Drop passes to the download
        /// helper; the completion handler reacts only to that same sum, so slideshow key 12 gives
        /// category 30012.
        /// </summary>
        private const long CloudDownloadIdBase = 30000;
        /// <summary>
        /// Slideshow Kind value that IsPhotobookNameExisting matches, so name clashes are checked
        /// only against records of this kind.
        /// </summary>
        internal const int SlideshowKindPhotobook = 1;

        private readonly Slideshow slideshowEntity;
        private readonly LibraryAdapter libraryAdapter = MediaLibraries.LocalLibrary;
        private readonly ProjectLayout projectLayout;
        /// <summary>
        /// Photos of the project keyed by library file key. LoadAssets replaces the whole
        /// dictionary; BeginAddPhotos, BeginUpdatePhotos, BeginRemovePhotos and UpdateEditedItems
        /// overwrite or remove single keys; Assets, FileKeys, BeginOrder, BeginLoadImage and
        /// GetFilesUsedInProject read it.
        /// </summary>
        private Dictionary<long, PhotoInfo> assets = new Dictionary<long, PhotoInfo>();
        /// <summary>
        /// Backing field for ProjectReader; it stays null until the first read, or until Save or a
        /// project rewrite assigns a reader.
        /// </summary>
        private Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader projectReader;
        /// <summary>
        /// Resolved from the composition container when the instance is built; the Name setter and
        /// AddToPhotobookCommand use it to reach the current view models.
        /// </summary>
        private readonly IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
        private PhotoproductWorkflowType workflowType;
        private PhotobookCoverViewModel coverPage;
        private bool isEditing;

        /// <summary>
        /// Set by StopBackgroundLoading, and BeginLoadImage returns early while it is true;
        /// LoadAssets, BeginAddPhotos and UpdateEditedItems clear it again.
        /// </summary>
        internal bool IsBackgroundLoadingCanceled { get; private set; }

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; it is raised for
        /// template processing failures and for protocol errors while the template downloads.
        /// </summary>
        public event EventHandler<System.IO.ErrorEventArgs> Error = (s, e) => { };

        /// <summary>
        /// Wraps an existing slideshow record. A null region falls back to "US". The project layout
        /// comes from the record's project GUID, but unlike the other constructor this one does not
        /// create the folder.
        /// </summary>
        public PhotobookViewModel(Slideshow slideshow, string twoLetterIsoRegionName, Photoproduct product)
        {
            if (slideshow == null) { throw new ArgumentNullException("slideshow"); }

            slideshowEntity = slideshow;
            SlideshowKey = slideshow.PKSlideshow;
            TwoLetterIsoRegionName = twoLetterIsoRegionName ?? "US";
            Product = product;
            projectLayout = new ProjectLayout(slideshowEntity.ProjectGuid);
        }

        /// <summary>
        /// Chains to the full constructor with the Default workflow.
        /// </summary>
        public PhotobookViewModel(string name, IEnumerable<LibraryItemViewModel> items, string twoLetterIsoRegionName, Photoproduct product) : this(name, items, twoLetterIsoRegionName, product, PhotoproductWorkflowType.Default)
        {
        }

        /// <summary>
        /// Creates a new slideshow record and a project layout with a fresh GUID. Only items whose
        /// MediaKind is Image are linked. The whole record is built and saved synchronously inside
        /// the library adapter before the constructor returns.
        /// </summary>
        public PhotobookViewModel(string name, IEnumerable<LibraryItemViewModel> items, string twoLetterIsoRegionName, Photoproduct product, PhotoproductWorkflowType workflowType)
        {
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }

            if (items == null) { throw new ArgumentNullException("items"); }

            if (twoLetterIsoRegionName == null)
            {
                throw new ArgumentNullException("twoLetterIsoRegionName");
            }

            this.workflowType = workflowType;

            // The layout must exist before the lambda runs, because CreatePhotobook reads
            // ProjectLayout.ProjectGuid.
            projectLayout = new ProjectLayout(Guid.NewGuid());
            slideshowEntity = libraryAdapter.Invoke(
                mediaLibrary =>
                {
                    var entities = mediaLibrary.Entities;
                    // create slideshow
                    var newSlideshow = Slideshow.CreatePhotobook(entities, name, 0, ProjectLayout.ProjectGuid);

                    // load all items for the slideshow
                    var photoKeys = items.Where(item => item.MediaKind == MediaKind.Image).Select(item => item.FileKey);

                    // create photos for slideshow
                    var position = 1;
                    // Each link stores a 1-based running position OR'ed with the PhotoSelection
                    // usage bits, so the third image is stored as 3 combined with those bits;
                    // later code gets the usage back by masking Position.
                    foreach (var photoKey in photoKeys)
                    {
                        SlideshowFile.CreateNewSlideshowFile(entities, newSlideshow, photoKey, position | (int)PhotoUsages.PhotoSelection);
                        position++;
                    }
                    newSlideshow.SetTwoLetterISORegionName(twoLetterIsoRegionName);
                    newSlideshow.SetProduct(product);
                    // The book starts with no photos placed; UpdateDatabase later sets the real
                    // count from the saved project.
                    newSlideshow.SetCountOfPhotosInBook(0);
                    newSlideshow.CreationTime = DateTime.Now;

                    // save new slideshow
                    mediaLibrary.Save();
                    return newSlideshow;
                });

            SlideshowKey = slideshowEntity.PKSlideshow;
            TwoLetterIsoRegionName = twoLetterIsoRegionName;
            Product = product;

            // Only a new project creates its folder here; later writes into it assume it exists.
            if (!ProjectLayout.ProjectFolder.Exists)
            {
                ProjectLayout.ProjectFolder.Create();
            }
        }

        public bool IsInstantWorkflow { get { return workflowType == PhotoproductWorkflowType.Instant; } }

        public bool IsProductSelectionWorkflow { get { return workflowType == PhotoproductWorkflowType.Selection; } }

        public ProjectLayout ProjectLayout
        {
            get { return projectLayout; }
        }

        public Photoproduct Product { get; private set; }

        public string ProductName { get { return Product.GetLocalizedName(); } }

        /// <summary>
        /// Built lazily from the project file on first access. It stays null when the file is
        /// missing or its XML fails to parse, so callers check for null. Assigning through the
        /// private setter also refreshes Pages.
        /// </summary>
        public Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader ProjectReader
        {
            get
            {
                if (projectReader == null)
                {
                    ProjectReader = CreateProjectReader(projectLayout.ProjectFile);
                }
                return projectReader;
            }
            private set
            {
                projectReader = value;

                // Only the three reader types below expose a page count. Any other reader,
                // including null, sets Pages to -1, which PagesString shows as 0. Each assignment
                // goes through the Pages setter and can write to the database.
                var photobookProjectReader = value as Mediaclip.Modules.Flash.ExternalInterface.Readers.PhotobookProjectReader;
                if (photobookProjectReader != null)
                {
                    Pages = photobookProjectReader.Pages;
                }
                else
                {
                    var calendarProjectReader = value as Mediaclip.Modules.Flash.ExternalInterface.Readers.CalendarProjectReaderBase;
                    if (calendarProjectReader != null)
                    {
                        Pages = calendarProjectReader.Pages;
                    }
                    else
                    {
                        var greetingCardProjectReader = value as Mediaclip.Modules.Flash.ExternalInterface.Readers.GreetingCardProjectReader;
                        if (greetingCardProjectReader != null)
                        {
                            Pages = greetingCardProjectReader.Pages;
                        }
                        else
                        {
                            Pages = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the name from the slideshow record. A new name already used by another photobook
        /// is rejected with a message box. Otherwise the record is saved and the details and
        /// browsing view models are told about the change.
        /// </summary>
        public string Name
        {
            get
            {
                return slideshowEntity.Name;
            }
            set
            {
                if (slideshowEntity.Name != value)
                {
                    if (IsPhotobookNameExisting(value))
                    {
                        UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_NAMEEXISTS);
                        // The stored name is unchanged, so raising Name again after the current
                        // binding update finishes makes bound controls read the old name back.
                        Dispatcher.BeginInvoke((Action)(() => ReportPropertyChanged("Name")));
                    }
                    else
                    {
                        libraryAdapter.Invoke(
                            mediaLibrary =>
                            {
                                slideshowEntity.Name = value;
                                mediaLibrary.Save();
                            });

                        ReportPropertyChanged("Name");

                        if (mainViewModel != null && mainViewModel.CurrentViewModel != null)
                        {
                            var photobookDetailsViewModel = mainViewModel.CurrentViewModel as PhotobookDetailsViewModel;
                            if (photobookDetailsViewModel != null)
                            {
                                photobookDetailsViewModel.OnPhotobookNameChanged();
                            }
                        }

                        // GetExport returns a lazy wrapper, so Value is read only when an export
                        // was found.
                        var browsingViewModel = CompositionHelper.Default.Container.GetExport<PhotobookBrowsingViewModel>();
                        if (browsingViewModel != null)
                        {
                            browsingViewModel.Value.PhotobookPropertyChanged("Name", value);
                        }
                    }
                }
            }
        }

        public string TwoLetterIsoRegionName { get; private set; }

        public PhotoproductSelection PhotoproductSelection { get; set; }

        public PhotobookCoverViewModel CoverPage
        {
            // Created on first access from the project layout and the media kind derived from
            // Product, then reused.
            get { return coverPage ?? (coverPage = new PhotobookCoverViewModel(ProjectLayout, MediaKindExtension)); }
        }

        /// <summary>
        /// Persisted page count. The setter writes to the database only when the value changes, and
        /// it raises both Pages and PagesString because the string is derived from the count.
        /// </summary>
        public long Pages
        {
            get { return slideshowEntity.Pages; }
            set
            {
                if (slideshowEntity.Pages != value)
                {
                    libraryAdapter.Invoke(
                        mediaLibrary =>
                        {
                            slideshowEntity.Pages = value;
                            mediaLibrary.Save();
                        });

                    ReportPropertyChanged("Pages");
                    ReportPropertyChanged("PagesString");
                }
            }
        }

        public string PagesString
        {
            get
            {
                // Replaces the [NUMBER] token in the localized text. Negative counts, such as the
                // -1 set for readers without pages, show as 0.
                return Strings.IDS_PHOTOBOOKPLUGIN_PAGES_STRING.Replace(
                    "[NUMBER]",
                    Pages < 0 ? "0" : Pages.ToString(CultureInfo.CurrentCulture));
            }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                if (value != isEditing)
                {
                    isEditing = value;
                    ReportPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// Primary key of the slideshow record; it also forms the cloud download category used in
        /// Drop.
        /// </summary>
        public long SlideshowKey { get; private set; }

        /// <summary>
        /// Editor photo objects of the current assets, read lazily from the dictionary each time
        /// the sequence is enumerated.
        /// </summary>
        internal IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> Assets { get { return assets.Values.Select(value => value.Photo); } }

        internal IEnumerable<long> FileKeys { get { return assets.Keys; } }

        /// <summary>
        /// Rebuilds PhotoInfo entries for library files that are already in the project. Each match
        /// maps the photo's old file name to its new photo, and the new entries replace the old
        /// ones in assets. The callback receives the map on the dispatcher of the calling thread.
        /// </summary>
        internal void BeginUpdatePhotos(
            IEnumerable<File> files,
            Action<IDictionary<string, Mediaclip.Modules.Flash.ExternalInterface.Model.Photo>> callback)
        {
            if (callback == null) { throw new ArgumentNullException("callback"); }

            // Captured on the calling thread so the worker can post the callback back to that
            // thread.
            var dispatcher = Dispatcher.CurrentDispatcher;
            libraryAdapter.BeginInvoke(
                files,
                (mediaLibrary, e) =>
                {
                    var deferredThumbnails = new List<DeferredThumbnailCreation>();
                    // Cross join of assets and files on file key; files that are not already in
                    // the project produce nothing.
                    var result =
                        (from asset in assets
                         from file in files
                         where file.PKFile == asset.Key
                         select new
                         {
                             OldFilename = asset.Value.Photo.Filename,
                             PhotoInfo =
                                 PhotoInfo.CreateWithPhoto(file, ProjectLayout, ref deferredThumbnails)
                         }).ToArray();

                    // Thumbnails that CreateWithPhoto could not make at once are queued before the
                    // result goes back.
                    BeginCreateDeferredThumbnails(deferredThumbnails);
                    var photosForMediaKit =
                        result.Where(entry => entry.PhotoInfo != null)
                            .ToDictionary(entry => entry.OldFilename, entry => entry.PhotoInfo.Photo);

                    foreach (var photoInfo in result.Select(entry => entry.PhotoInfo))
                    {
                        assets[photoInfo.FileKey] = photoInfo;
                    }

                    // Posted rather than invoked, so the worker does not wait for the callback to
                    // run.
                    dispatcher.BeginInvoke(callback, photosForMediaKit);
                });
        }

        /// <summary>
        /// Removes photos from the project by file key and gives the callback, on the caller's
        /// dispatcher, the file names those photos had.
        /// </summary>
        internal void BeginRemovePhotos(IEnumerable<long> fileKeys, Action<IEnumerable<string>> callback)
        {
            if (callback == null) { throw new ArgumentNullException("callback"); }

            var dispatcher = Dispatcher.CurrentDispatcher;
            libraryAdapter.BeginInvoke(
                fileKeys,
                (mediaLibrary, o) =>
                {
                    var photoFilenames =
                        from item in assets
                        from fileKey in fileKeys
                        where fileKey == item.Key
                        select item.Value.Photo.Filename;

                    // ToArray runs the query now, before the loop below removes the same keys; a
                    // query left unevaluated would find nothing once they are gone.
                    dispatcher.BeginInvoke(callback, photoFilenames.ToArray().AsEnumerable());

                    foreach (var fileKey in fileKeys)
                    {
                        assets.Remove(fileKey);
                    }
                });
        }

        /// <summary>
        /// Builds an instant book, for the photobook product only. It downloads the template, fills
        /// it with all current assets, writes it as the project file and reloads the reader. An
        /// empty or missing template leaves the project untouched. XML, parse, null, argument,
        /// invalid-operation, format and overflow errors are reported through Error; any other
        /// exception is only traced.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CreateInstantBook()
        {
            try
            {
                if (Product != Photoproduct.Photobook) return;
                var projectTemplateXml = DownloadProjectTemplateXml();
                if (string.IsNullOrEmpty(projectTemplateXml)) return;

                var book = new InstantBook { Name = Name };
                book.Load(projectTemplateXml);
                book.AutoFillWithPhotos(Assets);

                book.SaveToDisk(ProjectLayout.ProjectFile);

                // Reloading the reader also sets Pages from the generated project.
                ProjectReader = CreateProjectReader(ProjectLayout.ProjectFile);
            }
            catch (Exception e)
            {
                if (e is XmlException || e is XPathException || e is NullReferenceException ||
                    e is ArgumentNullException || e is InvalidOperationException || e is FormatException ||
                    e is OverflowException)
                {
                    Trace.Fail(e.ToString());
                    Error(this, new System.IO.ErrorEventArgs(e));
                }
                else
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }
        }

        /// <summary>
        /// Asks the photo service for the region's default project XML. A network failure other
        /// than a protocol error shows the no-connection dialog on the UI thread, and the loop
        /// repeats while the user picks Retry. A protocol error raises Error and ends the loop.
        /// Returns null when no template was obtained.
        /// </summary>
        private string DownloadProjectTemplateXml()
        {
            var result = PredefinedButtonId.Retry;
            string projectTemplateXml = null;
            var photoServiceProxy = new PhotoServiceProxy();

            do
            {
                // Reset on each pass so that only a Retry from the dialog repeats the loop.
                result = PredefinedButtonId.Ok;
                try
                {
                    projectTemplateXml = photoServiceProxy.GetDefaultProjectXml(TwoLetterIsoRegionName);
                }
                catch (System.Net.WebException e)
                {
                    if (e.Status != System.Net.WebExceptionStatus.ProtocolError)
                    {
                        var dispatcher = Application.Current.Dispatcher;

                        dispatcher.Invoke((Action)(() =>
                        {
                            result = MessageBoxHelper.ShowNoInternetConnectivity();
                        }));
                    }
                    else
                    {
                        Error(this, new System.IO.ErrorEventArgs(e));
                    }
                }
            } while (result == PredefinedButtonId.Retry);

            return projectTemplateXml;
        }

        /// <summary>
        /// Returns the project XML for the editor, or null when no readable project file exists. In
        /// the instant workflow a missing file is generated first, so the template is downloaded
        /// only while the project file does not yet exist.
        /// </summary>
        public string LoadProject()
        {
            if (IsInstantWorkflow && !projectLayout.ProjectFile.Exists)
            {
                CreateInstantBook();
            }

            // Reading ProjectReader builds it lazily from the file when no reader is held yet.
            return ProjectReader != null ? ProjectReader.Document : null;
        }

        /// <summary>
        /// Stores what the editor produced. The reader becomes current, its document is written to
        /// the project file, a non-empty thumbnail becomes the cover image, and the photo links in
        /// the database are reconciled. Any exception is traced and swallowed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void Save(Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader reader, byte[] thumbnail,
            string[] photoSelectionFilenames, string[] rootAlbumPhotoFilenames)
        {
            Ellemex.Library.Helper.WaitCursor.Start();
            try
            {
                ProjectReader = reader;
                // Writes the reader's document text and overwrites any earlier project file.
                System.IO.File.WriteAllText(ProjectLayout.ProjectFile.FullName, ProjectReader.Document);

                if (thumbnail != null && thumbnail.Length > 0)
                {
                    CoverPage.SaveImage(thumbnail);
                }

                // The same reader is passed on, so the database reflects exactly the photos just
                // written.
                UpdateDatabase(reader, photoSelectionFilenames, rootAlbumPhotoFilenames);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Switches to the editing view, but only after an internet connection is confirmed.
        /// </summary>
        public void Edit()
        {
            if (!MessageBoxHelper.EnsureInternetConnection()) return;
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            mainViewModel.TrySelectView("Photobook.Editing", this);
        }

        public bool CanPlay()
        {
            return IsReadyForPreview();
        }

        public bool CanOrder()
        {
            return IsReadyForPreview();
        }

        /// <summary>
        /// A project is previewable when the reader has photos, a product id and a theme URL.
        /// Photobooks also need a positive page count; other products need an existing cover image
        /// on disk.
        /// </summary>
        private bool IsReadyForPreview()
        {
            if (ProjectReader == null) return false;
            if (ProjectReader.Photos.IsNullOrEmpty()) return false;
            if (string.IsNullOrEmpty(ProjectReader.ProductId)) return false;
            if (string.IsNullOrEmpty(ProjectReader.ThemeUrl)) return false;

            switch (Product)
            {
                case Elnolin.Plugins.Photobook.Models.Photoproduct.Photobook:
                    return Pages > 0;
                default:
                    return ProjectLayout != null && ProjectLayout.CoverImage != null && ProjectLayout.CoverImage.Exists;
            }
        }

        /// <summary>
        /// Opens the order view only when the project is previewable and an internet connection is
        /// confirmed.
        /// </summary>
        public void Order()
        {
            if (!CanOrder()) return;
            if (!MessageBoxHelper.EnsureInternetConnection()) return;

            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            mainViewModel.TrySelectView("Photobook.Order", this);
        }

        /// <summary>
        /// Deletes the project folder, then the slideshow record. An IOException during the folder
        /// delete is only logged, and the record is still removed.
        /// </summary>
        public void Delete()
        {
            if (ProjectLayout.ProjectFolder.Exists)
            {
                try
                {
                    // Recursive delete, so the folder goes with all its contents.
                    ProjectLayout.ProjectFolder.Delete(true);
                }
                catch (IOException ex)
                {
                    Trace.TraceWarning(ex.ToString());
                }
            }

            libraryAdapter.Invoke(
                mediaLibrary =>
                {
                    Slideshow.Delete(slideshowEntity);
                    mediaLibrary.Save();
                });
        }

        /// <summary>
        /// Adds library files to the project on the library worker. Repeated keys and keys already
        /// in assets are skipped. Offline cloud files can lead to a retry dialog, and broken files
        /// lead to a warning dialog. Loaded photos go into assets, and the callback receives, on
        /// the caller's dispatcher, only those the editor does not already know.
        /// </summary>
        internal void BeginAddPhotos(IEnumerable<long> addedFileKeys, IEnumerable<long> knownToMediaClipFileKeys, Action<IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo>> callback)
        {
            if (callback == null) { throw new ArgumentNullException("callback"); }
            IsBackgroundLoadingCanceled = false;

            var dispatcher = Dispatcher.CurrentDispatcher;
            // Computed on the calling thread against assets as they are now. Adding keys 5, 5 and
            // 7 when 7 is already present leaves only 5.
            var newFileKeys = addedFileKeys.Distinct().Except(assets.Keys).ToArray();
            libraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    List<DeferredThumbnailCreation> deferredThumbnails = new List<DeferredThumbnailCreation>();
                    // Deferred query: each filter below enumerates it again and runs
                    // PhotoInfo.Create once more. The usage comes from this slideshow's link row,
                    // by masking Position with UsageMask; when the file has no row, it is the zero
                    // value of PhotoUsages.
                    var photoInfos = from file in mediaLibrary.Entities.File.Where(item => newFileKeys.Contains(item.PKFile)).AsEnumerable()
                                     from folder in mediaLibrary.Entities.Folder.Where(item => item.PKFolder == file.FKFolder).AsEnumerable()
                                     from drive in mediaLibrary.Entities.Drive.Where(item => item.PKDrive == folder.FKDrive).AsEnumerable()
                                     let usage = mediaLibrary.Entities.SlideshowFile.Where(item => item.FKSlideshow == slideshowEntity.PKSlideshow && item.FKFile == file.PKFile)
                                         .Select(item => (PhotoUsages)(item.Position & (int)PhotoUsages.UsageMask)).FirstOrDefault()
                                     select PhotoInfo.Create(file, folder, drive, usage);

                    // Fix for usecase "button added to project but not in SelectionSlot_Files anymore"
                    dispatcher.Invoke(new Action(() =>
                    {
                        // Task-button photos that are linked in the database but that the editor
                        // does not report as known are passed to UpdateEditedItems, which rebuilds
                        // their photo entries. This block runs synchronously on the caller's
                        // dispatcher.
                        var unknownTaskButtonAssets =
                            photoInfos.Where(entry => !entry.IsBroken).Where(
                                entry => entry.Usage == PhotoUsages.TaskButton).Where(
                                    entry => !knownToMediaClipFileKeys.Contains(entry.FileKey)).ToArray();

                        if (unknownTaskButtonAssets.Any())
                        {
                            Trace.TraceInformation(
                                string.Format(CultureInfo.InvariantCulture,
                                    "Fixing files due to usecase 'task button added to project but not in SelectionSlot_Files anymore': \n{0}",
                                    string.Join("\n", unknownTaskButtonAssets.Select(entry => entry.ToString()))));

                            // Call returns directly no need to wait.
                            UpdateEditedItems(unknownTaskButtonAssets.Select(photo => photo.MediaItem));
                        }
                    }));

                    // When cloud files are to be brought local, photos that are offline and not
                    // local files bring up the offline dialog on the UI thread; Retry restarts the
                    // whole call with the original keys.
                    if (Properties.Settings.Default.bringCloudFilesLocal)
                    {
                        var offlineAssets = photoInfos.Where(entry => !entry.IsBroken).Where(entry => entry.IsFileOffline && !entry.IsLocalFile).ToArray();
                        if (offlineAssets.Any())
                        {
                            Debug.WriteLine("AD_Found " + offlineAssets.Count() + " offline assets");
                            var retry = false;
                            dispatcher.Invoke(new Action(() =>
                            {
                                Debug.WriteLine("AD_Set flag for a retry");
                                retry = ShowOfflineItemsDialog(offlineAssets);
                            }));

                            if (retry)
                            {
                                Debug.WriteLine("AD_We are back in the retry. Appending fileKeys");
                                // Retry action for offline items. Recursive call to self.
                                Debug.WriteLine("AD_newFileKeys " + newFileKeys.Count());
                                Debug.WriteLine("AD_offlineAssets " + offlineAssets.Count());

                                // The restarted call recomputes the new keys and queues itself
                                // again, while this pass returns without adding anything or
                                // calling the callback.
                                BeginAddPhotos(addedFileKeys, knownToMediaClipFileKeys, callback);
                                return;
                            }
                            else
                            {
                                Debug.WriteLine("AD_Retry is false");
                                // If there are still offline or broken assets remaining then we display
                                // a dialogue that they will be removed from the photobook
                                var allAssets = photoInfos.Where(entry => !entry.IsBroken).ToArray();
                                var remainingOfflineAssets = allAssets.Where(entry => entry.IsFileOffline && !entry.IsLocalFile);
                                var remainingCloudBrokenAssets = allAssets.Where(entry => entry.IsBroken);
                                if (remainingOfflineAssets.Any() || remainingCloudBrokenAssets.Any())
                                {
                                    Debug.WriteLine("AD_Asset are still broken");
                                    dispatcher.BeginInvoke(new Action(() => UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_PHOTOS_CHANGED_WARNING)));
                                }
                            }
                        }
                    }

                    // Broken files are reported in a modal dialog and left out below.
                    var brokenCloudAssets =
                       photoInfos.Where(entry => entry.IsBroken).ToArray();
                    if (brokenCloudAssets.Any())
                    {
                        ShowBrokenItemsDialog(brokenCloudAssets);
                    }


                    // TryCreatePhoto both filters the entries and fills in each entry's photo,
                    // collecting the thumbnails it must create later.
                    var result = (from entry in photoInfos
                                  where !entry.IsBroken && entry.TryCreatePhoto(ProjectLayout, ref deferredThumbnails)
                                  select entry).ToArray();

                    foreach (var entry in result)
                    {
                        assets[entry.FileKey] = entry;
                    }

                    BeginCreateDeferredThumbnails(deferredThumbnails);


                    // Photos the editor already knows are kept in assets but not sent back, so the
                    // editor does not get them twice.
                    var photos =
                        from item in result
                        where !knownToMediaClipFileKeys.Contains(item.FileKey)
                        select item.Photo;
                    // ToArray runs the filter on the worker before the callback is posted.
                    dispatcher.BeginInvoke(callback, photos.ToArray().AsEnumerable());
                });
        }

        /// <summary>
        /// Returns a reader for the project file, or null when the file is missing or its XML fails
        /// to parse; other read errors propagate to the caller.
        /// </summary>
        private static Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader CreateProjectReader(FileInfo projectFile)
        {
            if (projectFile.Exists)
            {
                try
                {
                    var document = System.IO.File.ReadAllText(projectFile.FullName);
                    return Mediaclip.Modules.Flash.ExternalInterface.Readers.ProjectReaderFactory.Create(document);
                }
                catch (XmlException e)
                {
                    Trace.TraceError(@"Parsing error of {0} {1}", projectFile.FullName, e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// True when any slideshow of the photobook kind already has exactly this name; the
        /// comparison runs in the library query.
        /// </summary>
        private bool IsPhotobookNameExisting(string slideshowName)
        {
            return libraryAdapter.Invoke(
                      mediaLibrary =>
                          mediaLibrary.Entities.Slideshow.Where(item => item.Kind == SlideshowKindPhotobook && item.Name == slideshowName).Any()
                     );
        }

        /// <summary>
        /// Rebuilds assets from the database synchronously and returns the photos for the editor.
        /// Only links whose Position has none of the PhotoUsages.Mask bits set are loaded. Broken
        /// files are reported, offline cloud files may be retried, and only entries whose photo
        /// could be created are kept.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1505", Justification = "LINQ query correct")]
        public IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> LoadAssets()
        {
            // Cleared first, so entries from an earlier load never survive.
            assets = new Dictionary<long, PhotoInfo>();
            IsBackgroundLoadingCanceled = false;

            var dispatcher = Application.Current.Dispatcher;
            return libraryAdapter.Invoke(
                mediaLibrary =>
                {
                    // A one-element source captures the slideshow key once. The chain then walks
                    // link, file, folder and drive rows, and each join runs in memory after
                    // AsEnumerable.
                    var result = from slideshowKey in new[] { slideshowEntity.PKSlideshow }
                                 from slideshowFile in mediaLibrary.Entities.SlideshowFile.Where(entry =>
                                     entry.FKSlideshow == slideshowKey && (entry.Position & (int)PhotoUsages.Mask) == 0).
                                                              AsEnumerable()
                                 from file in mediaLibrary.Entities.File.Where(entry => entry.PKFile == slideshowFile.FKFile).
                                                         AsEnumerable()
                                 from folder in mediaLibrary.Entities.Folder.Where(entry => entry.PKFolder == file.FKFolder).
                                                           AsEnumerable()
                                 from drive in mediaLibrary.Entities.Drive.Where(entry => entry.PKDrive == folder.FKDrive).
                                                          AsEnumerable()
                                 select PhotoInfo.Create(file, folder, drive);

                    var brokenAssets = result.Where(entry => entry.IsBroken).ToArray();
                    if (brokenAssets.Any())
                    {
                        ShowBrokenItemsDialog(brokenAssets);
                    }

                    // Same offline handling as in BeginAddPhotos, except that Retry recurses
                    // synchronously into LoadAssets.
                    if (Properties.Settings.Default.bringCloudFilesLocal)
                    {
                        var offlineAssets = result.Where(entry => !entry.IsBroken).Where(entry => entry.IsFileOffline && !entry.IsLocalFile).ToArray();
                        if (offlineAssets.Any())
                        {
                            Debug.WriteLine("AD_Found " + offlineAssets.Count() + " offline assets");
                            var retry = false;
                            dispatcher.Invoke(new Action(() =>
                            {
                                Debug.WriteLine("AD_Set flag for a retry");
                                retry = ShowOfflineItemsDialog(offlineAssets);
                            }));

                            if (retry)
                            {
                                Debug.WriteLine("AD_We are back in the retry. Appending result");
                                // A retry reloads from scratch, which clears assets again and may
                                // show the dialog again; the reloaded list replaces this pass's
                                // result.
                                var reloadedAssets = LoadAssets().ToList();
                                Debug.WriteLine("AD_Result2=" + reloadedAssets.Count() + ")");
                                return reloadedAssets;
                            }
                            else
                            {
                                Debug.WriteLine("AD_Retry is false");
                                // If there are still offline or broken assets remaining then we display
                                // a dialogue that they will be removed from the photobook
                                var remainingAssets = result.Where(entry => !entry.IsBroken).ToArray();
                                var remainingOfflineAssets = remainingAssets.Where(entry => entry.IsFileOffline && !entry.IsLocalFile);
                                var remainingCloudBrokenAssets = remainingAssets.Where(entry => entry.IsBroken);
                                if (remainingOfflineAssets.Any() || remainingCloudBrokenAssets.Any())
                                {
                                    Debug.WriteLine("AD_Asset are still broken");
                                    dispatcher.Invoke(new Action(() => UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_PHOTOS_CHANGED_WARNING)));
                                }
                            }
                        }
                    }

                    var deferredThumbnails = new List<DeferredThumbnailCreation>();
                    // ToList makes TryCreatePhoto run exactly once here, so assets and the
                    // returned list hold the same entries.
                    var loadedAssets = (from item in result where !item.IsBroken && item.TryCreatePhoto(ProjectLayout, ref deferredThumbnails) select item).ToList();
                    foreach (var item in loadedAssets)
                    {
                        assets[item.FileKey] = item;
                    }

                    // Thumbnail work is queued before the list is returned, so the editor can
                    // receive photos whose thumbnails are still being created.
                    BeginCreateDeferredThumbnails(deferredThumbnails);

                    return loadedAssets.Select(item => item.Photo).ToList();
                },
                DispatcherPriority.Normal);
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds. It counts non-broken entries per
        /// file key and fails a trace listing each key seen more than once; key 42 seen twice gives
        /// the line File: 42 2 time(s).
        /// </summary>
        [Conditional("DEBUG")]
        private static void TraceDuplicateDetection(IEnumerable<PhotoInfo> photoFileInfos)
        {
            var duplicates =
                photoFileInfos.Where(entry => !entry.IsBroken).Select(entry => new { Key = entry.FileKey, Count = 1}).Aggregate(new Dictionary<long, int>(), (dic, entry) =>
                {
                    var count = dic.ContainsKey(entry.Key) ? dic[entry.Key] : 0;
                    dic[entry.Key] = count + entry.Count;
                    return dic;
                }).Where(dic => dic.Value > 1);

            if (duplicates.Any())
            {
                var duplicatesText = new StringBuilder();
                foreach (var entry in duplicates.OrderBy(entry => entry.Key))
                {
                    duplicatesText.AppendLine(string.Format(
                        CultureInfo.InvariantCulture,
                        "\t\tFile: {0} {1} time(s)", entry.Key, entry.Value));
                }
                Trace.Fail("Duplicate entry detected. Project saving is broken.\n" + duplicatesText);
            }
        }
        
        /// <summary>
        /// Shows the unsupported-files dialog modally on the application dispatcher, and blocks the
        /// calling thread until it closes.
        /// </summary>
        private static void ShowBrokenItemsDialog(IEnumerable<PhotoInfo> brokenAssets)
        {
            var mediaItems =
                from entry in brokenAssets
                select entry.MediaItem;

            var dispatcher = Application.Current.Dispatcher;
            dispatcher.Invoke(new Action(() =>
                {
                    var brokenItemsDialogFactory = CompositionHelper.Default.Container.GetExportedValue<IBrokenItemsDialogFactory>();

                    var title = Strings.IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_TITLE;
                    var message = Strings.IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_MESSAGE;

                    var dialog = brokenItemsDialogFactory.Create(mediaItems, title, message, false);

                    dialog.ShowDialog();
                }));
        }

        /// <summary>
        /// Shows the offline-files dialog with retry and cancel buttons on the application
        /// dispatcher. True means retry, and a null dialog result counts as false.
        /// </summary>
        private static bool ShowOfflineItemsDialog(IEnumerable<PhotoInfo> offlineAssets)
        {
            var mediaItems =
               from entry in offlineAssets
               select entry.MediaItem;

            var dispatcher = Application.Current.Dispatcher;
            return dispatcher.Invoke(new Func<bool>(() =>
            {
                var brokenItemsDialogFactory = CompositionHelper.Default.Container.GetExportedValue<IBrokenItemsDialogFactory>();

                var dialog = brokenItemsDialogFactory.Create(
                    mediaItems,
                    Strings.IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TITLE,
                    Strings.IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT1 + System.Environment.NewLine + Strings.IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT2,
                    Strings.IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_RETRY,
                    Strings.IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_CANCEL);

                return dialog.ShowDialog().GetValueOrDefault();
            }));
        }

        /// <summary>
        /// Queues thumbnail creation as one task on the library's task scheduler after setting the
        /// power management mode; an empty list queues nothing and leaves the mode unchanged.
        /// </summary>
        internal void BeginCreateDeferredThumbnails(ICollection<DeferredThumbnailCreation> deferredThumbnails)
        {
            if (deferredThumbnails.Count == 0) return;
            PowerManagementHelper.SetPowerManagementMode();
            libraryAdapter.TaskScheduler.Add(new DeferredThumbnailCreationTask(deferredThumbnails));
        }

        /// <summary>
        /// Strips one leading marker, compared ordinally, so "{external}abc" becomes "abc"; any
        /// other string comes back unchanged.
        /// </summary>
        internal static string RemoveExternalPrefix(string url)
        {
            if (url.StartsWith(ExternalResourceUriPrefix, StringComparison.Ordinal))
                url = url.Substring(ExternalResourceUriPrefix.Length);
            return url;
        }

        /// <summary>
        /// At background priority on the UI dispatcher, deletes each file in the images and
        /// thumbnails folders whose name is not in exceptFiles. Names are compared exactly and
        /// without paths.
        /// </summary>
        private void BeginCleanupProjectFolders(IEnumerable<string> exceptFiles)
        {
            var dispatcher = Application.Current.Dispatcher;
            dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                (Action)(() =>
                    {
                        if (ProjectLayout.ImagesFolder.Exists)
                        {
                            var imagesToBeDeleted = from fileInfo in ProjectLayout.ImagesFolder.GetFiles()
                                                    where !exceptFiles.Contains(fileInfo.Name)
                                                    select fileInfo;

                            foreach (var fileInfo in imagesToBeDeleted)
                            {
                                fileInfo.Delete();
                            }
                        }

                        if (ProjectLayout.ThumbnailFolder.Exists)
                        {
                            var thumbnailsToBeDeleted = from fileInfo in ProjectLayout.ThumbnailFolder.GetFiles()
                                                        where !exceptFiles.Contains(fileInfo.Name)
                                                        select fileInfo;

                            foreach (var fileInfo in thumbnailsToBeDeleted)
                            {
                                fileInfo.Delete();
                            }
                        }
                    }));
        }

        /// <summary>
        /// Finds thumbnails matching "*_*.??g" that are not in filenames but are still referenced
        /// by the reader. It takes the key part from each name and pairs it with the current file
        /// name of the asset with that key. Returns true only when such renames were written into
        /// the project, and false when the layout, thumbnails folder or reader is missing.
        /// </summary>
        private bool UpdateModifiedPhotos(IEnumerable<string> filenames)
        {
            if (ProjectLayout == null || !ProjectLayout.ThumbnailFolder.Exists || ProjectReader == null)
            {
                return false;
            }

            var result = from fi in ProjectLayout.ThumbnailFolder.GetFiles("*_*.??g").Where(file => !filenames.Contains(file.Name))
                         where ProjectReader.Photos.Contains(fi.Name)
                         select new { file = fi, Key = FileHelper.GetKeyPartFromAssetFileName(fi.Name) };

            var fileNameChanges = from thumbnail in result
                                  from asset in assets
                                  where thumbnail.Key == asset.Key
                                  select new FileNameChange { OldFileName = thumbnail.file.Name, NewFileName = asset.Value.Photo.Filename };

            if (fileNameChanges.Any())
            {
                // Wraps old filenames into photoElement nodes of the project document and replaces their values with new filenames.
                UpdateFilesInProjectXml(fileNameChanges);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rewrites the project XML: the text of photo elements, and each fileName attribute, that
        /// equals an old name gets the new name. The document is saved to the project file and the
        /// reader is rebuilt from it, which also refreshes Pages.
        /// </summary>
        private void UpdateFilesInProjectXml(IEnumerable<FileNameChange> filesToUpdate)
        {
            var projectDocument = XDocument.Parse(ProjectReader.Document);

            XNamespace projectNamespace = "Mediaclip.Photobook.Model";
            var photoElementName = projectNamespace + "photo";
            var photoElements = projectDocument.Descendants(photoElementName);

            var photosElementsToUpdate =
                from photo in photoElements
                from fileToUpdate in filesToUpdate
                where photo.Value == fileToUpdate.OldFileName
                select new { XElement = photo, NewFileName = fileToUpdate.NewFileName };

            foreach (var photo in photosElementsToUpdate)
            {
                photo.XElement.Value = photo.NewFileName;
            }

            var fileNameAttributeName = XNamespace.None + "fileName";
            var elementsWithFileNameAttribute = from element in projectDocument.Descendants()
                                                let fileName = element.Attribute(fileNameAttributeName)
                                                where fileName != null
                                                select new { XElement = element, FileName = fileName.Value };

            var elementsToUpdateAttributeValue = from elementWithFileName in elementsWithFileNameAttribute
                                                 from fileToUpdate in filesToUpdate
                                                 where elementWithFileName.FileName == fileToUpdate.OldFileName
                                                 select new { elementWithFileName.XElement, fileToUpdate.NewFileName };

            foreach (var element in elementsToUpdateAttributeValue)
            {
                element.XElement.SetAttributeValue(fileNameAttributeName, element.NewFileName);
            }

            projectDocument.Save(ProjectLayout.ProjectFile.FullName);
            ProjectReader = CreateProjectReader(ProjectLayout.ProjectFile);
        }

        /// <summary>
        /// Reconciles the slideshow-file rows with what the editor saved. Keys come from the file
        /// names, and each key gets one usage by priority: part of book, then photo selection, then
        /// root album only. Rows are updated or created with running positions on the library
        /// worker, and leftover rows are then deleted or demoted.
        /// </summary>
        private void UpdateDatabase(Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader reader, IEnumerable<string> photoSelectionFilenames, IEnumerable<string> rootAlbumPhotoFilenames)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }
            if (photoSelectionFilenames == null) { throw new ArgumentNullException("photoSelectionFilenames"); }
            if (rootAlbumPhotoFilenames == null) { throw new ArgumentNullException("rootAlbumPhotoFilenames"); }

            var projectItems = from filename in reader.Photos
                               select new
                               {
                                   Key = filename.GetKeyPartFromAssetFileName(),
                                   Usage = PhotoUsages.PartOfBook,
                               };

            // The HashSet drops repeated keys, so a photo placed twice in the book counts once.
            var projectKeys = new HashSet<long>(projectItems.Select(item => item.Key));

            var selectionItems = from filename in photoSelectionFilenames
                                 select new
                                 {
                                     Key = filename.GetKeyPartFromAssetFileName(),
                                     Usage = PhotoUsages.PhotoSelection,
                                 };
            // Selection items already in the book are dropped; the root album items below drop
            // both book and selection keys.
            selectionItems = selectionItems.Where(item => !projectKeys.Contains(item.Key));
            var selectionKeys = new HashSet<long>(selectionItems.Select(item => item.Key));

            var rootAlbumItems =
                from filename in rootAlbumPhotoFilenames
                select new
                {
                    Key = filename.GetKeyPartFromAssetFileName(),
                    Usage = PhotoUsages.InAssetBasketOnly,
                };
            rootAlbumItems = rootAlbumItems.Where(item => !projectKeys.Contains(item.Key));
            rootAlbumItems = rootAlbumItems.Where(item => !selectionKeys.Contains(item.Key));

            // Book items come first, so positions follow the reader's photo order; ToArray
            // evaluates the filtered sequences before the worker runs.
            var allItems = projectItems.Concat(selectionItems).Concat(rootAlbumItems).ToArray();
            // The root album list counts as valid only if it is non-empty and at least as long as
            // the larger of the book and selection key sets; 10 book keys, 4 selection keys and 8
            // album names fail the check.
            var areRootAlbumPhotoFilenamesValid = rootAlbumPhotoFilenames.Any() &&
                                                  rootAlbumPhotoFilenames.Count() >= Math.Max(projectKeys.Count, selectionKeys.Count);

            libraryAdapter.BeginInvoke(
                mediaLibrary =>
                {
                    // Query all existing slideshow files
                    var slideshowKey = slideshowEntity.PKSlideshow;
                    // Keyed by file key; ToDictionary requires distinct file keys among the
                    // existing rows and throws otherwise.
                    var existingSlideShowFiles = mediaLibrary.Entities.SlideshowFile.Where(entry => entry.FKSlideshow == slideshowKey)
                        .ToDictionary(item => item.FKFile);

                    // Initialize container for updated slideshow files
                    var countOfExistingFiles = existingSlideShowFiles.Count;
                    var updatedSlideShowFiles = new Dictionary<long, SlideshowFile>(existingSlideShowFiles.Count);

                    // Update or create slideshow files
                    var position = 1;
                    foreach (var item in allItems)
                    {
                        var key = item.Key;
                        // Position increases for every item, including duplicates skipped below,
                        // so positions can have gaps; the fourth item gets 4 OR'ed with its usage
                        // bits.
                        var usage = position | (int)item.Usage;
                        position++;
                        
                        // Check item is unique
                        if (!updatedSlideShowFiles.ContainsKey(key))
                        {
                            SlideshowFile slideshowFile;
                            // An existing row is written only when its packed value differs, and a
                            // missing row is created. Either way the key leaves the existing map,
                            // so whatever remains there afterwards matched no saved photo.
                            if (existingSlideShowFiles.TryGetValue(key, out slideshowFile))
                            {
                                // Item exists in database
                                if (slideshowFile.Position != usage)
                                {
                                    // Update usage
                                    slideshowFile.Position = usage;
                                }
                            }
                            else
                            {
                                // Item doesn't exist, create a new one
                                slideshowFile = SlideshowFile.CreateNewSlideshowFile(mediaLibrary.Entities, slideshowEntity, key, usage);
                            }

                            // Add or update item to updated map
                            updatedSlideShowFiles.Add(key, slideshowFile);
                            
                            // Remove item from old map
                            existingSlideShowFiles.Remove(key);
                        }
                    }
                    Trace.TraceInformation("Updating database:\n\t\tBefore update: {0}\n\t\tAfter update: {1}\n\t\tUnmatched: {2}", countOfExistingFiles, updatedSlideShowFiles.Count, existingSlideShowFiles.Count);

                    // Remove remaining files
                    if (existingSlideShowFiles.Any())
                    {
                        // With a valid album list the leftover rows are deleted. Otherwise they
                        // are kept and renumbered after the last position as InAssetBasketOnly.
                        if (areRootAlbumPhotoFilenamesValid)
                        {
                            Trace.TraceWarning("Mismatch or duplicates in the photobooks mapping table.");

                            foreach (var slideshowFile in existingSlideShowFiles.Values)
                            {
                                SlideshowFile.Delete(slideshowFile);
                            }
                        }
                        else
                        {
                            Trace.TraceWarning("Inconsistent response from MediaClip detected. Updating unmatched ones with usage {0}.",
                                               PhotoUsages.InAssetBasketOnly);

                            foreach (var slideshowFile in existingSlideShowFiles.Values)
                            {
                                // Numbering continues after the last item: after 12 items,
                                // position is 13, so the first leftover gets 13 OR'ed with the
                                // InAssetBasketOnly bits.
                                var usage = position++ | (int)PhotoUsages.InAssetBasketOnly;
                                if (slideshowFile.Position != usage)
                                {
                                    slideshowFile.Position = usage;
                                }
                            }
                        }
                    }

                    // The book count is the number of distinct keys among the reader's photos.
                    slideshowEntity.SetCountOfPhotosInBook(projectKeys.Count);
                    mediaLibrary.Save();
                });
        }

        /// <summary>
        /// Gathers the assets whose links have no Mask bits set. On the calling dispatcher it
        /// repeats the offline dialog until no photo is offline or the user cancels. If offline
        /// photos remain, the completion source completes without an upload; otherwise an order
        /// carrying the cover image path goes to the shop view model.
        /// </summary>
        public void BeginOrder(string orderId, CompletionSource completionSource)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;

            libraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var slideshowKey = slideshowEntity.PKSlideshow;
                var fileKeys = new HashSet<long>(mediaLibrary.Entities.SlideshowFile.Where(
                    entry => entry.FKSlideshow == slideshowKey && (entry.Position & (int)PhotoUsages.Mask) == 0).Select(
                        entry => entry.FKFile));

                var photoInfos = (from asset in assets
                                  where fileKeys.Contains(asset.Key)
                                  select asset.Value).ToArray();

                dispatcher.BeginInvoke((Action)(() =>
                {
                    // The photo states are read again on each pass, so the loop ends as soon as
                    // the user's retry brings every file online.
                    while (photoInfos.Any(entry => entry.IsFileOffline))
                    {
                        if (!ShowOfflineItemsDialog(photoInfos.Where(entry => entry.IsFileOffline).ToArray()))
                        {
                            break;
                        }
                    }

                    if (photoInfos.Any(entry => entry.IsFileOffline))
                    {
                        completionSource.ReportCompleted();
                        return;
                    }

                    var coverPhotoPath = ProjectLayout.CoverImage.FullName;
                    var photobookShopViewModel = CompositionHelper.Default.Container.GetExportedValue<PhotobookShopViewModel>();
                    photobookShopViewModel.StartUpload(new Order(orderId, Name, TwoLetterIsoRegionName, photoInfos, coverPhotoPath), completionSource);
                }));
            });
        }

        /// <summary>
        /// Keeps only the given files whose key is in assets.
        /// </summary>
        internal IEnumerable<File> GetFilesUsedInProject(IEnumerable<File> files)
        {
            // assets contains all the photos used in the project
            return files.Where(file => assets.ContainsKey(file.PKFile));
        }

        public static ImageSource DefaultThumbnail
        {
            get { return ImageProvider.DefaultThumbnail; }
        }

        /// <summary>
        /// Sets the cancel flag; only BeginLoadImage calls made after this return early.
        /// </summary>
        internal void StopBackgroundLoading()
        {
            IsBackgroundLoadingCanceled = true;
        }

        /// <summary>
        /// Returns to the Default workflow, so later LoadProject calls no longer generate an
        /// instant book.
        /// </summary>
        internal void ResetWorkflow()
        {
            workflowType = PhotoproductWorkflowType.Default;
        }

        public override string ToString()
        {
            return Name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ReportPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Groups the item by its product's localized group name; level and culture are not used.
        /// </summary>
        object IGroupableItem.GroupNameFromItem(int level, CultureInfo culture)
        {
            return Product.GetLocalizedGroupName();
        }

        string IGroupableItem.ImageSourceFromItem(int level, CultureInfo culture)
        {
            return Product.GetIconPath();
        }

        /// <summary>
        /// The URL must carry the external marker. When a file exists at its local path, the result
        /// points to that file's absolute URI; otherwise the caller is told to load it
        /// asynchronously.
        /// </summary>
        internal LoadImageResult LoadImage(string url)
        {
            Trace.Assert(url.StartsWith(ExternalResourceUriPrefix, StringComparison.Ordinal));

            var uri = new Uri(RemoveExternalPrefix(url), UriKind.Absolute);
            if (FileOperations.Exists(uri.LocalPath))
            {
                // Asserts that the resolved file lies inside the project folder.
                Trace.Assert(ProjectLayout.ProjectFolder.ContainsPath(uri.LocalPath, forcePrefix: true));
                return LoadImageResult.CreateSuccessResult(uri.AbsoluteUri);
            }
            return LoadImageResult.CreateLoadAsyncResult();
        }

        /// <summary>
        /// Resolves an image for the editor on the library worker. It tries a file in the images
        /// folder named like the request plus an extension, then the thumbnails folder, then a
        /// local library file that matches the cloud fields parsed from the name, and finally a
        /// download from the parsed image URI. Exceptions in the last stage are traced. Nothing
        /// happens once background loading is canceled.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void BeginLoadImage(string url, LoadImageRequest request)
        {
            if (request == null) { throw new ArgumentNullException("request"); }

            if (IsBackgroundLoadingCanceled)
                return;

            var fileInfo = new FileInfo(new Uri(RemoveExternalPrefix(url), UriKind.Absolute).LocalPath);
            Trace.Assert(ProjectLayout.ProjectFolder.ContainsPath(fileInfo.FullName, forcePrefix: true));

            // The path is lowercased before its name becomes the search pattern: name 12_abc
            // searches 12_abc.* and matches 12_abc.jpg.
            fileInfo = new FileInfo(fileInfo.FullName.ToLowerInvariant());

            FileInfo[] matchingFiles;

            var searchPattern = fileInfo.Name + ".*";
            libraryAdapter.BeginInvoke(mediaLibrary =>
                                           {
                                               matchingFiles = ProjectLayout.ImagesFolder.Exists ? ProjectLayout.ImagesFolder.GetFiles(searchPattern, SearchOption.TopDirectoryOnly) : new FileInfo[0];
                                               if (matchingFiles.Length != 0)
                                               {
                                                   request.Url = ResolveUrl(matchingFiles);
                                                   return;
                                               }

                                               matchingFiles = ProjectLayout.ThumbnailFolder.Exists ? ProjectLayout.ThumbnailFolder.GetFiles(searchPattern, SearchOption.TopDirectoryOnly) : new FileInfo[0];
                                               if (matchingFiles.Length != 0)
                                               {
                                                   request.Url = ResolveUrl(matchingFiles);
                                                   return;
                                               }

                                               try
                                               {
                                                   var photoFileInfo = new PhotoFileInfo(fileInfo);
                                                   Debug.WriteLine("AD_Current project: " + ProjectLayout.ProjectFolder.GetDirectories());

                                                   // Only local files are candidates, and file name,
                                                   // folder name, cloud service and account must all
                                                   // equal the values parsed from the requested name.
                                                   var offlineAsset = assets.Values.Where(entry => entry.IsLocalFile).FirstOrDefault(entry
                                                       => entry.FileName == photoFileInfo.CloudBaseFilename
                                                       && entry.FolderName == photoFileInfo.CloudFolderName
                                                       && entry.MediaItem.CloudServiceName == photoFileInfo.CloudServiceName
                                                       && entry.MediaItem.CloudAccountName == photoFileInfo.CloudAccountName);

                                                   // Without a local match, the image is fetched
                                                   // through the cloud provider when an image URI was
                                                   // parsed; otherwise the request is left as it is.
                                                   if (offlineAsset == null)
                                                   {
                                                       if (photoFileInfo.ImageUri != null)
                                                       {
                                                           var provider = new CloudImageProvider(projectLayout);
                                                           provider.StartBackgroundLoading(url, photoFileInfo.ImageUri, request);
                                                       }
                                                       return;
                                                   }

                                                   // A size mismatch between the stored photo and the
                                                   // parsed dimensions is asserted, but loading still
                                                   // goes on.
                                                   if (offlineAsset.Photo.Width != photoFileInfo.ImageWidth || offlineAsset.Photo.Height != photoFileInfo.ImageHeight)
                                                   {
                                                       var dimensions = photoFileInfo.ImageWidth + "x" + photoFileInfo.ImageHeight;

                                                       var expected = offlineAsset.Photo.Width + "x" + offlineAsset.Photo.Height;

                                                       Debug.Print("Offline asset dimensions are not the same, expected: {0}, got: {1}.", expected, dimensions);
                                                       Trace.Assert(false, String.Format("Offline asset dimensions are not the same, expected: {0}, got: {1}.", expected, dimensions));
                                                   }

                                                   ImageSourceReference.Provider.StartBackgroundLoading(
                                                       url,
                                                       offlineAsset.MediaItem.Uri.LocalPath,
                                                       request,
                                                                    projectLayout, false);
                                               }
                                               catch (Exception e)
                                               {
                                                   Trace.Fail(e.ToString());
                                                   MHStackTrace.Instance.Trace(e);
                                               }
                                           });
        }

        /// <summary>
        /// The URL of the first of the files found for an image.
        /// </summary>
        private static string ResolveUrl(FileInfo[] files)
        {
            return new Uri(files[0].FullName).AbsoluteUri;
        }

        /// <summary>
        /// Rebuilds photo entries for edited library items whose key matches the key part of an
        /// asset's file name, and keeps only those whose file name changed. Returns a map from old
        /// name to new photo for the editor, in which the first entry wins when two share an old
        /// name. Runs synchronously on the calling thread.
        /// </summary>
        public IDictionary<string, Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> UpdateEditedItems(IEnumerable<LibraryItemViewModel> editedItems)
        {
            IsBackgroundLoadingCanceled = false;

            var deferredThumbnails = new List<DeferredThumbnailCreation>();

            var result =
                (from photo in Assets
                 from item in editedItems
                 where photo.Filename.GetKeyPartFromAssetFileName() == item.FileKey
                 select new
                 {
                     OldFilename = photo.Filename,
                     PhotoInfo =
                         PhotoInfo.CreateWithPhoto(item, ProjectLayout, ref deferredThumbnails)
                 }).Where(photoToUpdate => photoToUpdate.OldFilename != photoToUpdate.PhotoInfo.Photo.Filename).
                    ToList();

            var photosForMediaKit = new Dictionary<string, Mediaclip.Modules.Flash.ExternalInterface.Model.Photo>();
            foreach (var entry in result)
            {
                // The new entry replaces the old one under the same file key.
                assets[entry.PhotoInfo.FileKey] = entry.PhotoInfo;
                if (!photosForMediaKit.ContainsKey(entry.OldFilename))
                {
                    photosForMediaKit.Add(entry.OldFilename, entry.PhotoInfo.Photo);
                }
            }

            BeginCreateDeferredThumbnails(deferredThumbnails);

            return photosForMediaKit;
        }

        /// <summary>
        /// Photos of the assets with this key; there is at most one, because keys are unique in the
        /// dictionary.
        /// </summary>
        private IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> GetAssetPhotos(long key)
        {
            return assets.Where(asset => asset.Key == key).Select(asset => asset.Value.Photo);
        }

        /// <summary>
        /// Pairs an old and a new photo file name for UpdateFilesInProjectXml.
        /// </summary>
        private class FileNameChange
        {
            public string OldFileName { get; set; }

            public string NewFileName { get; set; }
        }

        /// <summary>
        /// Fills a downloaded project template with photos: it sets the title, lists cover and book
        /// photos, keeps a random subset of pages and places photos into the photo elements. Load
        /// must run before any other member, because they all read Document.
        /// </summary>
        private class InstantBook
        {
            public string Name { get; set; }

            #region Project document

            private XDocument Document { get; set; }

            /// <summary>
            /// The root element, checked on every access: a missing root, or one with another name,
            /// throws XmlException.
            /// </summary>
            private XElement ProjectXml
            {
                get
                {
                    if (Document.Root == null || Document.Root.Name != RootElementName)
                        throw new XmlException("Project template: root not found. XML is invalid.");
                    return Document.Root;
                }
            }

            /// <summary>
            /// Parsed with the invariant culture from a root attribute. A missing attribute throws
            /// XmlException and a non-numeric value FormatException, and CreateInstantBook reports
            /// both through Error.
            /// </summary>
            private int CoverPhotosCount
            {
                get
                {
                    var coverPhotosCount = ProjectXml.Attribute(CoverPhotosCountAttributeName);
                    if (coverPhotosCount == null)
                        throw new XmlException("Project template: coverPhotosCount attribute not found. XML format is invalid.");
                    return Int32.Parse(coverPhotosCount.Value, CultureInfo.InvariantCulture);
                }
            }

            private int SheetCount
            {
                get
                {
                    var sheetCount = ProjectXml.Attribute(SheetCountAttributeName);
                    if (sheetCount == null)
                        throw new XmlException("Project template: sheetCount property not found. XML format is invalid.");
                    return Int32.Parse(sheetCount.Value, CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// Two pages per sheet, so 12 sheets keep 24 pages.
            /// </summary>
            private int PageCount
            {
                get { return SheetCount * 2; }
            }

            public void Load(string projectTemplateXml)
            {
                // Parses the template; a malformed string throws XmlException.
                Document = XDocument.Parse(projectTemplateXml);
            }

            #endregion

            #region Business logic

            /// <summary>
            /// The order matters. Cover photos are taken first and only the rest are listed as book
            /// photos; pages are pruned before photos are placed; and placing starts again from the
            /// first photo across the remaining photo elements.
            /// </summary>
            public void AutoFillWithPhotos(IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> photos)
            {
                InsertTitle();
                var pagesUsedForCoverPhotos = InsertCoverPhotos(photos);
                InsertBookPhotos(photos.Skip(pagesUsedForCoverPhotos));
                ArrangePages();

                FillPagesWithPhotos(photos);
            }

            public void SaveToDisk(FileSystemInfo outputFile)
            {
                Document.Save(outputFile.FullName);
            }

            /// <summary>
            /// Writes the book name into the first text element of the printable cover, and does
            /// nothing if either element is absent.
            /// </summary>
            private void InsertTitle()
            {
                var printableCoverElement = ProjectXml.Element(PrintableCoverElementName);
                if (printableCoverElement == null) return;
                var textElement = printableCoverElement.Descendants(TextElementElementName).FirstOrDefault();
                if (textElement == null) return;
                textElement.SetAttributeValue(TextAttributeName, Name);
            }

            /// <summary>
            /// Needs exactly one coverPhotos element, because Single throws otherwise. It lists up
            /// to CoverPhotosCount photos and returns how many were used: 10 photos and a count of
            /// 3 give 3, which leaves 7 for the book. With no photos it returns 0 and leaves the
            /// element empty.
            /// </summary>
            private int InsertCoverPhotos(IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> photos)
            {
                var coverPhotosElement = ProjectXml.Descendants(CoverPhotosElementName).Single();
                Trace.Assert(coverPhotosElement.Descendants().Count() == 0, "Project template: coverPhotos node is not cleaned up!");
                // RemoveAll clears the element's attributes as well as its children.
                coverPhotosElement.RemoveAll();

                var countOfPhotos = photos.Count();
                var actualCoverPhotosCount = Math.Min(countOfPhotos, CoverPhotosCount);
                if (actualCoverPhotosCount > 0)
                {
                    var newElements = photos
                        .Take(actualCoverPhotosCount)
                        .Select(photo => new XElement(PhotoElementName, photo.Filename))
                        .ToArray();

                    coverPhotosElement.Add(newElements);
                }
                return actualCoverPhotosCount;
            }

            /// <summary>
            /// Lists the remaining photos under the single bookPhotos element; when none remain,
            /// the element is not looked up at all.
            /// </summary>
            private void InsertBookPhotos(IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> photos)
            {
                if (!photos.Any()) return;
                var bookPhotosElement = ProjectXml.Descendants(BookPhotosElementName).Single();
                Trace.Assert(bookPhotosElement.Descendants().Count() == 0, "Project template: bookPhotos node is not cleaned up!");
                bookPhotosElement.RemoveAll();

                var newElements = photos
                    .Select(photo => new XElement(PhotoElementName, photo.Filename))
                    .ToArray();
                if (newElements.Any())
                {
                    bookPhotosElement.Add(newElements);
                }
            }

            /// <summary>
            /// Empties each existing fileName attribute, then pairs placeholders and photos in
            /// order. Zip stops at the shorter sequence, so extra placeholders stay empty and extra
            /// photos go unused. Each photo is scaled to cover its placeholder and centered: for a
            /// 400x300 placeholder and an 800x400 photo the ratios are 0.5 and 0.75, and the
            /// larger, 0.75, gives 600x300, so cropX is -100 and cropY is 0.
            /// </summary>
            private void FillPagesWithPhotos(IEnumerable<Mediaclip.Modules.Flash.ExternalInterface.Model.Photo> photos)
            {
                var photoElementElements = ProjectXml.Descendants(PhotoElementElementName);

                //Assert that all latent photoElements don't have filename attributes.
                foreach (var fileNameAttribute in
                    photoElementElements
                    .Select(placeholder => placeholder.Attribute(FileNameAttributeName)))
                {
                    Trace.Assert(fileNameAttribute != null, "Project template: fileName attribute not found in photoElement. XML is invalid");
                    if (fileNameAttribute != null)
                        fileNameAttribute.Value = String.Empty;
                }

                var photoPlaceholders = photoElementElements.Zip(photos, (element, photo) => new { XElement = element, Photo = photo });

                foreach (var entry in photoPlaceholders)
                {
                    var xElement = entry.XElement;
                    var photo = entry.Photo;

                    xElement.SetAttributeValue(FileNameAttributeName, photo.Filename);

                    var heightAttribute = xElement.Attribute(HeightAttributeName);
                    Trace.Assert(heightAttribute != null, "Project template: height attribute not found in photoElement. XML is invalid");
                    // A missing attribute is asserted and then treated as 0 through ZeroAttribute.
                    var placeholderHeight = Int32.Parse((heightAttribute ?? ZeroAttribute).Value, CultureInfo.InvariantCulture);
                    var widthAttribute = xElement.Attribute(WidthAttributeName);
                    Trace.Assert(widthAttribute != null, "Project template: width attribute not found in photoElement. XML is invalid");
                    var placeholderWidth = Int32.Parse((widthAttribute ?? ZeroAttribute).Value, CultureInfo.InvariantCulture);

                    var photoWidth = (double)photo.Width;
                    var photoHeight = (double)photo.Height;

                    var widthRatio = placeholderWidth / photoWidth;
                    var heightRatio = placeholderHeight / photoHeight;
                    var fillRatio = Math.Max(heightRatio, widthRatio);

                    var newPhotoWidth = (int)(fillRatio * photoWidth);
                    var newPhotoHeight = (int)(fillRatio * photoHeight);
                    // Integer division halves the overflow; a negative offset moves the photo left
                    // or up so its center meets the placeholder's center.
                    var photoLeft = (placeholderWidth - newPhotoWidth) / 2;
                    var photoTop = (placeholderHeight - newPhotoHeight) / 2;


                    xElement.SetAttributeValue(CropXAttributeName, photoLeft.ToString(CultureInfo.InvariantCulture));
                    xElement.SetAttributeValue(CropYAttributeName, photoTop.ToString(CultureInfo.InvariantCulture));
                    xElement.SetAttributeValue(CropHeightAttributeName, newPhotoHeight.ToString(CultureInfo.InvariantCulture));
                    xElement.SetAttributeValue(CropWidthAttributeName, newPhotoWidth.ToString(CultureInfo.InvariantCulture));
                }
            }

            /// <summary>
            /// Shuffles all page elements and removes those beyond PageCount, so which pages
            /// survive is random.
            /// </summary>
            private void ArrangePages()
            {
                var pages = RandomizePages();
                RemoveUnnecessaryPages(pages);
            }

            private void RemoveUnnecessaryPages(IEnumerable<XElement> pages)
            {
                // Remove copies the sequence before detaching nodes, so the shuffled order is
                // evaluated once for the removal.
                pages.Skip(PageCount).Remove();
            }

            private IEnumerable<XElement> RandomizePages()
            {
                var random = new System.Random();
                // Each element gets one random key per enumeration; enumerating the result again
                // gives a different order.
                return ProjectXml.Descendants(PageElementName).OrderBy(element => random.Next());
            }

            #endregion

            #region Constants

            /// <summary>
            /// XML names used by the template. The model and photobook namespaces share one URI, so
            /// the root, cover, page and photo names all sit in the same namespace.
            /// </summary>
            private static readonly XNamespace NeroNamespace = "com.nero.kwikmedia.instantbook";
            private static readonly XNamespace ModelNamespace = "Mediaclip.Photobook.Model";
            private static readonly XNamespace CollageNamespace = "Mediaclip.Modules.Model.Collage";
            private static readonly XNamespace PhotobookNamespace = "Mediaclip.Photobook.Model";
            private static readonly XName RootElementName = PhotobookNamespace + "photobook";
            private static readonly XName BookPhotosElementName = ModelNamespace + "bookPhotos";
            private static readonly XName CoverPhotosElementName = ModelNamespace + "coverPhotos";
            private static readonly XName PageElementName = ModelNamespace + "page";
            private static readonly XName PhotoElementName = ModelNamespace + "photo";
            private static readonly XName PhotoElementElementName = CollageNamespace + "photoElement";
            private static readonly XName TextElementElementName = CollageNamespace + "textElement";
            private static readonly XName PrintableCoverElementName = PhotobookNamespace + "printableCover";
            private static readonly XName SheetCountAttributeName = NeroNamespace + "sheetCount";
            private static readonly XName CoverPhotosCountAttributeName = NeroNamespace + "coverPhotosCount";
            private static readonly XName CropHeightAttributeName = XNamespace.None + "cropHeight";
            private static readonly XName CropWidthAttributeName = XNamespace.None + "cropWidth";
            private static readonly XName CropXAttributeName = XNamespace.None + "cropX";
            private static readonly XName CropYAttributeName = XNamespace.None + "cropY";
            private static readonly XName FileNameAttributeName = XNamespace.None + "fileName";
            private static readonly XName HeightAttributeName = XNamespace.None + "height";
            private static readonly XName TextAttributeName = XNamespace.None + "text";
            private static readonly XName WidthAttributeName = XNamespace.None + "width";
            /// <summary>
            /// Fallback attribute whose value 0 is parsed when a placeholder lacks a height or
            /// width.
            /// </summary>
            private static readonly XAttribute ZeroAttribute = new XAttribute(XNamespace.None + "__zero__", "0");

            #endregion
        }
        /// <summary>
        /// Photobook and any other product map to PhotoBook.
        /// </summary>
        public MediaKindExtension MediaKindExtension
        {
            get
            {
                switch (Product)
                {
                    case Photoproduct.Calendar:
                        return MediaKindExtension.Calendar;
                    case Photoproduct.GreetingCard:
                        return MediaKindExtension.Card;
                }
                return MediaKindExtension.PhotoBook;
            }
        }

        /// <summary>
        /// A missing creation time is set to the current time and saved on first read, so this
        /// getter can write to the database. The setter saves and notifies only when the value
        /// changes.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                if (!slideshowEntity.CreationTime.HasValue)
                {
                    libraryAdapter.Invoke(
                        mediaLibrary =>
                        {
                            slideshowEntity.CreationTime = DateTime.Now;
                            mediaLibrary.Save();
                        });
                }
                return slideshowEntity.CreationTime.Value;
            }
            set
            {
                if (slideshowEntity.CreationTime != value)
                {
                    libraryAdapter.Invoke(
                        mediaLibrary =>
                        {
                            slideshowEntity.CreationTime = value;
                            mediaLibrary.Save();
                        });
                    ReportPropertyChanged("CreationDate");
                }
            }
        }

        /// <summary>
        /// The modification time is stamped on first read and saved on change in the same way as
        /// CreationDate.
        /// </summary>
        public DateTime ModificationDate
        {
            get
            {
                if (!slideshowEntity.ModificationTime.HasValue)
                {
                    libraryAdapter.Invoke(
                        mediaLibrary =>
                        {
                            slideshowEntity.ModificationTime = DateTime.Now;
                            mediaLibrary.Save();
                        });
                }
                return slideshowEntity.ModificationTime.Value;
            }
            set
            {
                if (slideshowEntity.ModificationTime != value)
                {
                    libraryAdapter.Invoke(
                        mediaLibrary =>
                        {
                            slideshowEntity.ModificationTime = value;
                            mediaLibrary.Save();
                        });
                    ReportPropertyChanged("ModificationDate");
                }
            }
        }

        /// <summary>
        /// Shown under the item's name; the text is the same as PagesString.
        /// </summary>
        public string Subtitle
        {
            get { return PagesString; }
        }

        /// <summary>
        /// Each read builds a new command. It can run while the current content view offers a
        /// selection with at least one image, and it adds the keys of those images.
        /// </summary>
        public ICommand AddToPhotobookCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e =>
                    {
                        var provider = mainViewModel.CurrentContentViewModel as ISelectionProvider;
                        if (provider != null)
                        {
                            return provider.GetSelectedItems().OfType<LibraryItemViewModel>()
                                .Any(item => item.MediaKind == MediaKind.Image);
                        }
                        return false;
                    },
                    ExecuteCallback = e =>
                    {
                        var provider = mainViewModel.CurrentContentViewModel as ISelectionProvider;
                        if (provider != null)
                        {
                            var selectedFileKeys = provider.GetSelectedItems().OfType<LibraryItemViewModel>()
                                .Where(item => item.MediaKind == MediaKind.Image)
                                .Select(item => item.FileKey).ToList();

                            AddSelectedFilesToPhotoBook(selectedFileKeys);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// On the library worker, links each key not yet linked to this slideshow and saves once,
        /// only if something was added. A missing slideshow ends the call without effect, and a key
        /// with no file row fails a trace.
        /// </summary>
        private void AddSelectedFilesToPhotoBook(IEnumerable<long> selectedFileKeys)
        {
            if (selectedFileKeys.IsNullOrEmpty()) return;
            this.libraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var slideShow = mediaLibrary.Entities.Slideshow.Where(slideshow => slideshow.PKSlideshow == this.SlideshowKey).FirstOrDefault();
                if (slideShow != null)
                {
                    bool saveData = false;

                    var unaddedFileKeys = selectedFileKeys.Where(key =>
                    {
                        return !mediaLibrary.Entities.SlideshowFile.Any(s => s.FKSlideshow == this.SlideshowKey && s.FKFile == key);

                    });

                    var files = unaddedFileKeys.Select(key => mediaLibrary.Entities.File.Where(file => file.PKFile == key).FirstOrDefault());

                    foreach (var file in files)
                    {
                        if (file != null)
                        {
                            slideShow.AddFile(file);
                            saveData = true;
                        }
                        else
                        {
                            Trace.Fail("Error while adding media files to photobook");
                        }
                    }

                    if (saveData)
                        mediaLibrary.Save();
                }
            });
        }

        /// <summary>
        /// Enabled only when the project is previewable; it plays the project through the playback
        /// view model.
        /// </summary>
        public ICommand PlayCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => CanPlay(),
                    ExecuteCallback = e =>
                    {
                        var photobookPlaybackViewModel = CompositionHelper.Default.Container.GetExportedValue<PhotobookPlaybackViewModel>();
                        photobookPlaybackViewModel.Play(this);
                    }
                };
            }
        }

        /// <summary>
        /// Puts the item into name-editing mode; the rename itself goes through the Name setter.
        /// </summary>
        public ICommand RenameCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = e =>
                    {
                        IsEditing = true;
                    }
                };
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return new GenericCommand { ExecuteCallback = e => Edit() };
            }
        }

        public ICommand OrderCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => CanOrder(),
                    ExecuteCallback = e => Order()
                };
            }
        }

        /// <summary>
        /// Hands deletion to the browsing view model, with this item as the only entry.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = e =>
                    {
                        var browsingViewModel = CompositionHelper.Default.Container.GetExportedValue<PhotobookBrowsingViewModel>();
                        browsingViewModel.DeleteItems(new[] { this });
                    }
                };
            }
        }

        /// <summary>
        /// Returns Add for dragged cloud items that include an image or video, for local library
        /// images, and for device items of the image kind. Anything else, and any drop while the
        /// trial is expired, gives Invalid. The insertion index is not used.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (LicenseHelper.IsTrialExpired()) return (int)OverwriteDropEffect.Invalid;
            if (e != null && e.Data != null)
            {
                var draggedItems = e.Data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
                if (draggedItems != null)
                {
                    if (!draggedItems.OfType<ICloudItem>().IsNullOrEmpty())
                    {
                        if (draggedItems.OfType<IMediaItem>().Any(item => item.MediaKind == MediaKind.Image || item.MediaKind == MediaKind.Video))
                            return (int)OverwriteDropEffect.Add;
                    }

                    var libraryItems = draggedItems.OfType<LibraryItemViewModel>();
                    if (!libraryItems.IsNullOrEmpty() && libraryItems.Any(item => item.MediaKind == MediaKind.Image && item.Uri.IsFile))
                    {
                        return (int)OverwriteDropEffect.Add;
                    }

                    if (CanDropFromDevice(e, MediaKind.Image) > 0)
                    {
                        return (int)OverwriteDropEffect.Add;
                    }
                }
            }
            return (int)OverwriteDropEffect.Invalid;
        }

        /// <summary>
        /// Follows the same cases as CanDrop: cloud items are downloaded and added on completion,
        /// local images are linked at once, and device items start an import whose completion adds
        /// them.
        /// </summary>
        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e != null && e.Data != null)
            {
                var draggedItems = e.Data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
                if (draggedItems != null)
                {
                    if (!draggedItems.OfType<ICloudItem>().IsNullOrEmpty()
                        && draggedItems.OfType<IMediaItem>().Any(item => item.MediaKind == MediaKind.Image || item.MediaKind == MediaKind.Video))
                    {
                        // Removing the handler before adding it keeps a single subscription across
                        // several drops.
                        BIUDownloadHelper.Instance.AddDownloadedFile -= BIUDownloadHelper_AddDownloadedFile;
                        BIUDownloadHelper.Instance.AddDownloadedFile += BIUDownloadHelper_AddDownloadedFile;
                        // The category is CloudDownloadIdBase plus this slideshow's key, and the
                        // handler adds only downloads tagged with that category.
                        BIUDownloadHelper.Instance.DownloadFiles(draggedItems.OfType<ICloudItem>(), (int)(CloudDownloadIdBase + SlideshowKey));
                    }
                    else
                    {
                        var libraryItems = draggedItems.OfType<LibraryItemViewModel>();
                        if (!libraryItems.IsNullOrEmpty() && libraryItems.Any(item => item.MediaKind == MediaKind.Image && item.Uri.IsFile))
                        {
                            var selectedFileKeys = draggedItems.OfType<LibraryItemViewModel>()
                                .Where(item => item.MediaKind == MediaKind.Image && item.Uri.IsFile)
                                .Select(item => item.FileKey).ToList();
                            AddSelectedFilesToPhotoBook(selectedFileKeys);
                        }
                        else if (CanDropFromDevice(e, MediaKind.Image) > 0)
                        {
                            DeviceTaskManager.Instance.ImportCompleted -= DeviceTaskManager_ImportCompleted;
                            DeviceTaskManager.Instance.ImportCompleted += DeviceTaskManager_ImportCompleted;
                            if (CanDropFromDevice(e, MediaKind.Image) > 0)
                            {
                                var browsingViewModel = CompositionHelper.Default.Container.GetExport<PhotobookBrowsingViewModel>();
                                if (browsingViewModel != null)
                                {
                                    browsingViewModel.Value.OnImportFromDeviceStarting(e);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns Add when at least one dragged library item is not a local file and at least one
        /// dragged library item has the given kind; these need not be the same item.
        /// </summary>
        public static int CanDropFromDevice(DragEventArgs e, MediaKind kind)
        {
            if (e != null && e.Data != null)
            {
                var draggedItems = e.Data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
                if (draggedItems != null)
                {
                    var libraryItems = draggedItems.OfType<LibraryItemViewModel>();
                    if (libraryItems != null && libraryItems.Any(item => !item.IsLocalFile))
                    {
                        foreach (LibraryItemViewModel item in libraryItems)
                        {
                            if (item.MediaKind == kind)
                                return (int)OverwriteDropEffect.Add;
                        }
                    }
                }
            }
            return (int)OverwriteDropEffect.Invalid;
        }

        /// <summary>
        /// Counts dragged library images with file URIs. When there are none, every dragged entry
        /// counts, so three cloud items give 3.
        /// </summary>
        public int GetAcceptedItemsCount(System.Windows.IDataObject data)
        {
            if (data == null) return 0;

            var draggedItems = data.GetData(typeof(DragDropHelper)) as System.Collections.IList;
            if (draggedItems == null) return 0;

            var count = draggedItems.OfType<LibraryItemViewModel>().Count(item => item.MediaKind == MediaKind.Image && item.Uri.IsFile);
            return count > 0 ? count : draggedItems.Count;
        }

        /// <summary>
        /// Unsubscribes once the import task finishes. Imported files, and files skipped as
        /// duplicates, are wrapped as library items through the library adapter; then, on this
        /// object's dispatcher, the keys of the local images among them are added to the book.
        /// </summary>
        private void DeviceTaskManager_ImportCompleted(object sender, ImportTaskEventArgs e)
        {
            if (e.IsTaskFinished)
            {
                DeviceTaskManager.Instance.ImportCompleted -= DeviceTaskManager_ImportCompleted;
            }
            var libraryItems = new List<LibraryItemViewModel>();
            if (!e.ImportedFiles.IsNullOrEmpty())
            {
                var importedLibraryItems = libraryAdapter.Invoke(mediaLibrary =>
                {
                    return e.ImportedFiles.OfType<File>().Select(file => new LibraryItemViewModel(file)).ToList();
                },
                System.Windows.Threading.DispatcherPriority.Normal);
                libraryItems.AddRange(importedLibraryItems);
            }
            if (!e.CanceledDuplicatedFiles.IsNullOrEmpty())
            {
                var duplicatedLibraryItems = libraryAdapter.Invoke(mediaLibrary =>
                {
                    return e.CanceledDuplicatedFiles.OfType<File>().Select(file => new LibraryItemViewModel(file)).ToList();
                },
                System.Windows.Threading.DispatcherPriority.Normal);
                libraryItems.AddRange(duplicatedLibraryItems);
            }

            if (libraryItems.Any())
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var selectedFileKeys = libraryItems.OfType<LibraryItemViewModel>()
                    .Where(item => item.MediaKind == MediaKind.Image && item.Uri.IsFile)
                    .Select(item => item.FileKey).ToList();
                    AddSelectedFilesToPhotoBook(selectedFileKeys);
                }));
            }
        }

        /// <summary>
        /// Reacts only to downloads tagged with this slideshow's category, and adds the downloaded
        /// files' keys.
        /// </summary>
        private void BIUDownloadHelper_AddDownloadedFile(object sender, NewItemsEventArgs e)
        {
            if (e.Categories.Any(category => category == CloudDownloadIdBase + this.SlideshowKey))
            {
                // file has been downloaded, now add it to the photobook
                if (!e.Items.IsNullOrEmpty())
                {
                    var selectedFileKeys = e.Items.Select(item => item.FileEntity.PKFile).ToList();
                    AddSelectedFilesToPhotoBook(selectedFileKeys);
                }
            }
        }

        /// <summary>
        /// Gives the same result as the add command's CanExecute.
        /// </summary>
        public bool CanApplyAddTo
        {
            get
            {
                return AddToPhotobookCommand.CanExecute(null);
            }
        }
    }
}
