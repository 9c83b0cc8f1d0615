/*
 * Hosts an interop ModuleControl inside WPF and connects its events to the current photobook
 * project and to the owner view model. InitModule runs a fixed chain on the UI thread: configure
 * the control, download and parse the minimum-versions file, download the Flash files, then load
 * the module, with each failure handed to the owner. Once running, module events supply the saved
 * project and photos, trigger saves and checkout, open the MiniHub photo picker, and report
 * errors. A shared lock counter locks the module while a picker or an order is in progress. A
 * shared error state blocks saving. Media library file changes reach the module only after it has
 * asked for photos and has left the product and theme selection pages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using MiniHub;
using Mediaclip.Modules.Flash.ExternalInterface;
using Mediaclip.Modules.Flash.ExternalInterface.Model;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Wpf;
using Ellemex.Library.Helper;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.Controls
{
    public sealed class PhotoproductHostControl : WindowsFormsHost
    {
        /// <summary>
        /// Defaults to true through the metadata, so the control counts as loading from the start;
        /// it becomes false after the ModuleInit background work or when LoadModule fails with a
        /// COMException.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(PhotoproductHostControl), new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to false and becomes true only in LoadModule, when loading the module throws a
        /// COMException.
        /// </summary>
        public static readonly DependencyProperty IsFlashPlayerMissingProperty =
            DependencyProperty.Register("IsFlashPlayerMissing", typeof(bool), typeof(PhotoproductHostControl));

        /// <summary>
        /// Matches only the whole message, e.g. "Cannot rename 'a.jpg' to 'b.jpg'. The latter is
        /// already loaded."; since \w+ excludes spaces and hyphens, a name such as 'my photo.jpg'
        /// does not match and the error is reported.
        /// </summary>
        private static readonly Regex UpdatePhotoRenameFailedRegex = new Regex(@"^Cannot rename '\w+\.\w+' to '\w+\.\w+'\. The latter is already loaded\.$");
        /// <summary>
        /// Anchored like the rename pattern, e.g. "PhotoVO was not found for a.jpg" is ignored by
        /// CanIgnoreError.
        /// </summary>
        private static readonly Regex UpdatePhotoPhotoVoNotFoundRegex = new Regex(@"^PhotoVO was not found for \w+\.\w+$");
        /// <summary>
        /// Filled by ModuleEditPhoto, applied to the project and cleared in OnActivated; until then
        /// OnFilesChanged leaves these files out of its modified-file updates.
        /// </summary>
        private readonly List<LibraryItemViewModel> editedItems = new List<LibraryItemViewModel>();
        private readonly ModuleControl moduleControl;
        private readonly PhotobookViewModel photoProject;
        private readonly PhotobookMainViewModelBase owner;
        /// <summary>
        /// Non-null while a MiniHub picker is open; both select handlers open a picker only when it
        /// is null, so at most one is open, and miniHubStub_Closed resets it.
        /// </summary>
        private MiniHubStub miniHubStub;
        /// <summary>
        /// Nesting counter for Lock and Unlock, changed only through Interlocked so that it can be
        /// used from any thread.
        /// </summary>
        private long lockCount;
        /// <summary>
        /// Set by the first page-view event and cleared in Dispose; Save does nothing while it is
        /// false.
        /// </summary>
        private bool isModuleInitialized;
        private string backEndVersionInformation;
        /// <summary>
        /// Raw flag behind CanForwardFileChangedNotification; the property getter also checks the
        /// current page.
        /// </summary>
        private bool canForwardFileChangedNotification;

        /// <summary>
        /// Throws ArgumentNullException for a null owner; the project is taken from the owner once
        /// here, so a later change of owner.CurrentProject does not change this control's
        /// photoProject.
        /// </summary>
        public PhotoproductHostControl(PhotobookMainViewModelBase owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.photoProject = owner.CurrentProject;
            // Detached again in self_Unloaded.
            this.photoProject.Error += this.photoProject_Error;
            this.Unloaded += this.self_Unloaded;
            this.Focusable = false;

            this.Background = Brushes.White;

            // Create an interop ModuleControl
            this.moduleControl = new ModuleControl();
            // Every module callback is wired before the control becomes the host's child, so none
            // of them can be missed once the module runs.
            this.moduleControl.ModuleInit += this.moduleControl_ModuleInit;
            this.moduleControl.ModuleGetPhotoNodes += this.moduleControl_ModuleGetPhotoNodes;
            this.moduleControl.ModuleGetPhotoItems += this.moduleControl_ModuleGetPhotoItems;
            this.moduleControl.ModuleSave += this.moduleControl_ModuleSave;
            this.moduleControl.ModuleAddPhotosToSelection += this.moduleControl_ModuleAddPhotosToSelection;
            this.moduleControl.ModuleSelectPhotos += this.moduleControl_ModuleSelectPhotos;
            this.moduleControl.ModuleEditPhoto += this.moduleControl_ModuleEditPhoto;
            this.moduleControl.ModuleAddToCartComplete += this.moduleControl_ModuleAddToCartComplete;
            this.moduleControl.ModuleTrackPageView += this.moduleControl_ModuleTrackPageView;
            this.moduleControl.ModuleControlError += this.moduleControl_ModuleControlError;
            this.moduleControl.ModuleError += this.moduleControl_ModuleError;
            this.moduleControl.ModuleCloseComplete += this.moduleControl_ModuleCloseComplete;
            this.moduleControl.ModuleLoadImage += this.moduleControl_ModuleLoadImage;

            // Set the Interop ModuleControl as the child of the WindowsFormsHost object, 
            // so the Interop ModuleControl becomes visible
            this.Child = this.moduleControl;
        }

        public bool IsLoading
        {
            get { return (bool)this.GetValue(IsLoadingProperty); }
            set { this.SetValue(IsLoadingProperty, value); }
        }

        public bool IsFlashPlayerMissing
        {
            get { return (bool)this.GetValue(IsFlashPlayerMissingProperty); }
            set { this.SetValue(IsFlashPlayerMissingProperty, value); }
        }

        /// <summary>
        /// True while Lock calls outnumber Unlock calls; Interlocked.Read keeps the 64-bit read
        /// atomic on 32-bit processes.
        /// </summary>
        public bool IsLocked
        {
            get { return Interlocked.Read(ref this.lockCount) > 0; }
        }

        /// <summary>
        /// Hands out the live list rather than a copy, so callers see items added or cleared later.
        /// </summary>
        public IEnumerable<LibraryItemViewModel> EditedItems
        {
            get { return this.editedItems; }
        }

        public bool HasError
        {
            get { return this.ErrorState != null; }
        }

        /// <summary>
        /// Set by failed downloads, a corrupt minimum-versions file and module errors that cannot
        /// be ignored; while set, Save returns at once until ClearErrorState is called.
        /// </summary>
        public Exception ErrorState { get; private set; }

        public void ClearErrorState()
        {
            this.ErrorState = null;
        }

        public string BackEndVersionInformation
        {
            get
            {
                // Built on first read and cached; that first read re-downloads both version files,
                // deleting any cached copy, before reading them.
                if (this.backEndVersionInformation == null)
                {
                    DownloadAmerVersionTxt();
                    DownloadEmeaVersionTxt();
                    string[] entries =
                    {
                        BuildHostInformation(),
                        BuildAmerVersionInformation(),
                        BuildEmeaVersionInformation(),
                        BuildCountryInformation()
                    };
                    // Aggregate without a seed starts from the first entry, so the four parts give
                    // e.g. "GW=host, AMER=text, EMEA=text, Country=de".
                    this.backEndVersionInformation = entries.Aggregate((acc, source) => acc + ", " + source);
                }
                return this.backEndVersionInformation;
            }
        }

        public bool ShowBackEndVersionInformation
        {
            get { return Settings.Default.ShowBackEndVersionInformation; }
        }

        private string CurrentPageName { get; set; }

        private bool IsCheckoutStarted { get; set; }

        /// <summary>
        /// Example: with the flag set and page "EDITOR" this is true; with page "THEME_SELECTION",
        /// or with no page-view event received yet (null name), it is false even though the flag is
        /// set.
        /// </summary>
        private bool CanForwardFileChangedNotification
        {
            get
            {
                return this.canForwardFileChangedNotification &&
                       !string.IsNullOrEmpty(this.CurrentPageName) &&
                       this.CurrentPageName != "PRODUCT_SELECTION" &&
                       this.CurrentPageName != "THEME_SELECTION";
            }
            // The setter stores only the flag; the page checks are applied on every read.
            set { this.canForwardFileChangedNotification = value; }
        }

        /// <summary>
        /// Forced, so the previous copy is deleted first and the text shows the current server
        /// version; a failure leaves ErrorState untouched.
        /// </summary>
        private void DownloadEmeaVersionTxt()
        {
            TryDownloadFile(MediaClipBinary.EmeaVersionTxt, true);
        }

        private void DownloadAmerVersionTxt()
        {
            TryDownloadFile(MediaClipBinary.AmerVersionTxt, true);
        }

        private static string BuildHostInformation()
        {
            return "GW=" + Settings.Default.ExpandString(Settings.Default.PhotoServicesHostUrl);
        }

        private static string BuildAmerVersionInformation()
        {
            return "AMER=" + ReadVersionTxt(MediaClipBinary.AmerVersionTxt.LocalFile);
        }

        private static string BuildEmeaVersionInformation()
        {
            return "EMEA=" + ReadVersionTxt(MediaClipBinary.EmeaVersionTxt.LocalFile);
        }

        private string BuildCountryInformation()
        {
            return "Country=" + this.photoProject.TwoLetterIsoRegionName;
        }

        /// <summary>
        /// Returns "?" when the file does not exist or cannot be read; a read exception is traced
        /// and not passed on.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string ReadVersionTxt(System.IO.FileSystemInfo fileInfo)
        {
            string content = "?";
            try
            {
                if (fileInfo.Exists)
                {
                    content = System.IO.File.ReadAllText(fileInfo.FullName);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return content;
        }

        /// <summary>
        /// Must run on the UI thread. Each step runs only if the one before it succeeded, and the
        /// first failure ends the chain in an owner callback.
        /// </summary>
        public void InitModule()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                throw new InvalidOperationException("LoadModule needs to be called in the main thread");
            }

            // Configured before any download so that FlashVars can be handed to OnDownloadFailed
            // even when the first download fails.
            string flashVars = ConfigureModuleControl();

            if (!TryDownloadMinVersionsXml())
                owner.OnDownloadFailed(this.ErrorState, flashVars, MediaClipBinaries.Fingerprints);
            else if (!CheckMinVersionsXml())
            {
                // A false result with an error means the file was corrupt XML; a false result
                // without one comes from the parser itself and asks the owner for an application
                // update.
                if (HasError)
                    owner.OnDownloadFailed(this.ErrorState, flashVars, MediaClipBinaries.Fingerprints);
                else
                    owner.OnApplicationUpdateRequired();
            }
            else if (!TryDownloadFlashFiles())
                owner.OnDownloadFailed(this.ErrorState, flashVars, MediaClipBinaries.Fingerprints);
            else
                LoadModule();
        }

        /// <summary>
        /// An XmlException deletes the local copy so the corrupt file is not kept, and stores the
        /// exception for the failure report.
        /// </summary>
        private bool CheckMinVersionsXml()
        {
            try
            {
                // Parse file - to detect an incomplete minversions.xml (more precisely: an invalid xml file)
                return MinVersionsXmlParser.Parse(MediaClipBinary.MinVersionsXml.LocalFile);
            }
            catch (XmlException exception)
            {
                // File might have been corrupted
                MediaClipBinary.MinVersionsXml.LocalFile.Delete();
                ErrorState = exception;
                return false;
            }
        }

        private string ConfigureModuleControl()
        {
            string country = this.photoProject.TwoLetterIsoRegionName;
            Photoproduct photoproduct = this.photoProject.Product;
            // Keeps the module from starting by itself; it starts only in LoadModule after all
            // downloads succeeded.
            this.moduleControl.StartAutomatically = false;
            this.moduleControl.Culture = System.Globalization.CultureInfo.CurrentUICulture.Name;
            moduleControl.AppMode = this.owner.AppMode;
            // Upper-cased for the module, e.g. "de" becomes "DE", while BuildCountryInformation
            // reports the value as stored.
            this.moduleControl.Country = country.ToUpperInvariant();
            this.moduleControl.GatewayUrl = Settings.Default.ExpandString(Settings.Default.GatewayUrl);
            this.moduleControl.LauncherPath = new Uri(MediaClipBinary.LauncherSwf.LocalFile.FullName, UriKind.Absolute).AbsoluteUri;
            this.moduleControl.ModulePath = new Uri(MediaClipBinary.GetModule(photoproduct).FullName, UriKind.Absolute).AbsoluteUri;
            // Builds a flag list such as "debug;console;" with both settings on, "console;" with
            // only the console on, or an empty string.
            this.moduleControl.Flags = Settings.Default.IsDebugEnabled ? "debug;" : string.Empty;
            this.moduleControl.Flags += Settings.Default.IsConsoleEnabled ? "console;" : string.Empty;
            // Product and theme are passed only when the project already has a selection.
            if (this.owner.CurrentProject != null && this.owner.CurrentProject.PhotoproductSelection != null)
            {
                this.moduleControl.ProductId = this.owner.CurrentProject.PhotoproductSelection.ProductId;
                this.moduleControl.ThemeUrl = this.owner.CurrentProject.PhotoproductSelection.ThemeUrl;
            }
            return this.moduleControl.FlashVars;
        }

        /// <summary>
        /// A COMException from loading is taken as a missing Flash player: the control is hidden
        /// and the loading indicator stops instead of the exception propagating.
        /// </summary>
        private void LoadModule()
        {
            try
            {
                this.moduleControl.LoadModule();
            }
            catch (COMException exception)
            {
                Trace.TraceError("LoadModule: {0}", exception.Message);
                this.IsFlashPlayerMissing = true;
                this.IsLoading = false;
                this.Visibility = Visibility.Collapsed;
            }
        }

        private bool TryDownloadMinVersionsXml()
        {
            return TryDownloadFile(MediaClipBinary.MinVersionsXml, false);
        }

        /// <summary>
        /// Returns false on any exception. Only non-forced downloads record the exception in
        /// ErrorState, so only those count as module errors.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool TryDownloadFile(MediaClipBinary binary, bool force)
        {
            try
            {
                if (force)
                {
                    // FileSystemInfo caches its state, so Refresh is needed for Exists to reflect
                    // the disk before deleting.
                    binary.LocalFile.Refresh();
                    if (binary.LocalFile.Exists)
                        binary.LocalFile.Delete();
                }
                binary.Download();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
                // Only the version files are forced, for the diagnostics; their failure is no
                // error of the module and must not stop Save.
                if (!force)
                    this.ErrorState = exception;
                return false;
            }
            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool TryDownloadFlashFiles()
        {
            try
            {
                MediaClipBinaries.DownloadFlashFiles();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
                this.ErrorState = exception;
                return false;
            }
            return true;
        }

        public void Save()
        {
            // Only save, if Start button had no errors,
            // the host control is initialized and
            // no order has been placed,
            // because the return status of moduleControl.LockModule is unreliable
            // at times.
            if (!this.isModuleInitialized)
                return;
            if (this.HasError)
                return;
            if (this.IsCheckoutStarted)
                return;
            // Manual reset keeps the handle signalled, so a completion that arrives before WaitOne
            // still releases the wait.
            using (EventWaitHandle saveWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset))
            {
                // Runs when the module has built the save document; it collects both file name
                // lists and writes everything through the project's Save, then signals the wait.
                EventHandler<ModuleCreateLocalSaveDocumentCompleteEventArgs> saveCompleteDelegate = (sender, e) =>
                {
                    // The module may return null instead of an empty array.
                    // So convert the result of both calls to an empty array in this case.
                    string[] photoSelectionFilenames = this.moduleControl.GetPhotoSelectionFilenames() ?? new string[0];
                    string[] rootAlbumPhotoFilenames = this.moduleControl.GetRootAlbumPhotoFilenames() ?? new string[0];
                    this.photoProject.Save(
                        e.ProjectReader,
                        e.Thumbnail,
                        photoSelectionFilenames,
                        rootAlbumPhotoFilenames);
                    saveWaitHandle.Set();
                };

                // Attached before the save document is requested so the completion event cannot be
                // missed.
                this.moduleControl.ModuleCreateLocalSaveDocumentComplete += saveCompleteDelegate;
                WaitCursor.Start();
                NonBlocking.Invoke(() =>
                {
                    try
                    {
                        this.moduleControl.CreateLocalSaveDocument();
                        // The result of WaitOne is not checked, so after 60 seconds without
                        // completion the wait simply ends; the finally then detaches the handler,
                        // and a later completion no longer saves.
                        saveWaitHandle.WaitOne(TimeSpan.FromSeconds(60));
                    }
                    finally
                    {
                        this.moduleControl.ModuleCreateLocalSaveDocumentComplete -= saveCompleteDelegate;
                    }
                });
            }
        }

        /// <summary>
        /// Conditional, so calls to it are removed from builds without DEBUG; a null photo sequence
        /// is shown as "&lt;null&gt;" rather than a count.
        /// </summary>
        [Conditional("DEBUG")]
        private static void TraceCreateLocalSaveDocumentStatistics(Mediaclip.Modules.Flash.ExternalInterface.Readers.IProjectReader projectReader, int photoSelectionFilenamesCount, int rootAlbumPhotoFilenamesCount)
        {
            Trace.TraceInformation(
                "Photos: {0}, AutoFillPhotos: {1}, PhotoSelection: {2}, RootAlbumPhotos: {3}",
                projectReader.Photos == null ? "<null>" : projectReader.Photos.Count().ToString(System.Globalization.CultureInfo.InvariantCulture),
                projectReader.AutofillPhotos == null ? "<null>" : projectReader.AutofillPhotos.Count().ToString(System.Globalization.CultureInfo.InvariantCulture),
                photoSelectionFilenamesCount,
                rootAlbumPhotoFilenamesCount);
        }

        /// <summary>
        /// Only the first of nested calls locks the module. For example, Lock, Lock, Unlock, Unlock
        /// gives one LockModule and one UnlockModule.
        /// </summary>
        private void Lock()
        {
            if (Interlocked.Increment(ref this.lockCount) == 1)
            {
                // BeginInvoke lets Lock be called from any thread while the module call runs later
                // on the UI thread; requerying commands refreshes CanExecute states that depend on
                // IsLocked.
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        this.moduleControl.LockModule();
                        CommandManager.InvalidateRequerySuggested();
                    }
                ));
            }
        }

        private void Unlock()
        {
            // Only the call that brings the count back to zero unlocks the module, on the UI
            // thread.
            if (Interlocked.Decrement(ref this.lockCount) == 0)
            {
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        this.moduleControl.UnlockModule();
                        CommandManager.InvalidateRequerySuggested();
                    }
                ));
            }
        }

        /// <summary>
        /// Requests a save document without attaching a completion handler; the result reaches only
        /// handlers already attached, as Save does.
        /// </summary>
        internal void CreateLocalSaveDocument()
        {
            this.moduleControl.CreateLocalSaveDocument();
        }

        /// <summary>
        /// Closes a picker that is still open and detaches the project error handler attached in
        /// the constructor.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.miniHubStub != null)
            {
                this.miniHubStub.BeginCloseMiniHub();
            }
            this.photoProject.Error -= this.photoProject_Error;
        }

        /// <summary>
        /// Passes the exception's message and stack trace to the owner without setting ErrorState,
        /// so saving stays possible after project errors.
        /// </summary>
        private void photoProject_Error(object sender, System.IO.ErrorEventArgs e)
        {
            Exception ex = e.GetException();
            this.owner.OnModuleError(ex.Message, ex.StackTrace, this.moduleControl.FlashVars, BackEndVersionInformation, MediaClipBinaries.Fingerprints);
        }

        private void moduleControl_ModuleInit(object sender, ModuleInitEventArgs e)
        {
            // Taking the token makes the module wait until Complete is called, so the slow loading
            // can run on a worker thread.
            ModuleInitToken token = e.WaitForComplete();

            CustomThreadPool.QueueUserWorkItem(() =>
            {
                var assets = this.photoProject.LoadAssets();
                // With null assets the token is never completed, but the loading flag below is
                // still cleared.
                if (assets != null)
                {
                    InitialParameters initialParameters = new InitialParameters()
                    {
                        EnableAddPhotosToSelectionButton = true,
                        EnableSelectPhotosButton = true,
                        DefaultAutofillPhotoSelection = assets.ToArray(),
                        ProjectSaveDocument = this.photoProject.LoadProject()
                    };

                    // The token is completed on the UI thread.
                    this.Dispatcher.BeginInvoke(new System.Action(()
                        => token.Complete(initialParameters)));
                }
                // Runs whether or not assets were found.
                this.Dispatcher.BeginInvoke(new Action(() => this.IsLoading = false));
            });
        }

        private void moduleControl_ModuleGetPhotoNodes(object sender, ModuleGetPhotoNodesEventArgs e)
        {
            // Hands over every project asset; forwarding of file changes is enabled afterwards on
            // the UI thread.
            e.Complete(this.photoProject.Assets.ToArray());
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CanForwardFileChangedNotification = true;
            }));
        }

        private void moduleControl_ModuleGetPhotoItems(object sender, ModuleGetPhotoItemsEventArgs e)
        {
            try
            {
                IEnumerable<Photo> assets = this.photoProject.Assets;
                // Maps each requested name to its asset: no match gives null, and two assets with
                // the same name make SingleOrDefault throw, which the catch answers with an empty
                // array.
                IEnumerable<Photo> photos = from fileName in e.FileNames
                                            select (from photo in assets where fileName == photo.Filename select photo).SingleOrDefault();

                IEnumerable<Photo> existing = from photo in photos where photo != null select photo;
                // Example: for names a, b, c where b is no longer an asset, the module gets a and
                // c and a warning is traced.
                if(existing.Count() != photos.Count())
                   Trace.TraceWarning("Some photos were removed from MediaLibrary. Photo project contains empty placeholders now.");
                e.Complete(existing.ToArray());
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CanForwardFileChangedNotification = true;
                }));
            }
            catch (InvalidOperationException exception)
            {
                Trace.Fail(exception.ToString());
                e.Complete(new Photo[0]);
            }
        }

        /// <summary>
        /// Detaches itself and releases the lock taken in moduleControl_ModuleAddToCartComplete,
        /// once the order completes.
        /// </summary>
        private void BeginOrderCompleted(object sender, System.EventArgs e)
        {
            CompletionSource source = (CompletionSource)sender;
            source.Completed -= this.BeginOrderCompleted;
            Unlock();
        }

        private void moduleControl_ModuleAddToCartComplete(object sender, ModuleAddToCartCompleteEventArgs e)
        {
            // The lock stays held until BeginOrderCompleted runs.
            Lock();

            // Save must run before IsCheckoutStarted is set, because Save returns at once during
            // checkout.
            Save();

            this.IsCheckoutStarted = true;
            var completion = new CompletionSource();
            completion.Completed += this.BeginOrderCompleted;
            this.photoProject.BeginOrder(e.Result, completion);
            owner.OnModuleAddToCartComplete(e);
        }

        /// <summary>
        /// Null or empty messages are never ignored; the known messages are compared ordinally,
        /// case included.
        /// </summary>
        private static bool CanIgnoreError(string message)
        {
            if (string.IsNullOrEmpty(message)) return false;
            if (string.Equals("Cannot execute ReloadAlbumsWorkflow twice at the same time", message, StringComparison.Ordinal)) return true;
            if (UpdatePhotoRenameFailedRegex.Match(message).Success) return true;
            if (UpdatePhotoPhotoVoNotFoundRegex.Match(message).Success) return true;
            return false;
        }

        /// <summary>
        /// An ignorable message is only traced; any other sets ErrorState, which stops further
        /// saves, and is reported with the diagnostic details.
        /// </summary>
        private void moduleControl_ModuleError(object sender, ModuleErrorEventArgs e)
        {
            if (CanIgnoreError(e.Message))
            {
                Trace.TraceError("Module error ignored: {0} {1}", e.Message, e.Details);
                return;
            }
            this.ErrorState = new MediaClipException(e.Message) {Details = e.Details};
            Trace.TraceError("Module error {0} {1}", e.Message, e.Details);
            owner.OnModuleError(e.Message, e.Details, this.moduleControl.FlashVars, BackEndVersionInformation, MediaClipBinaries.Fingerprints);
        }

        /// <summary>
        /// Handled exactly like module errors, with its own trace text.
        /// </summary>
        private void moduleControl_ModuleControlError(object sender, ModuleControlErrorEventArgs e)
        {
            if (CanIgnoreError(e.Message))
            {
                Trace.TraceError("Module control error ignored: {0} {1}", e.Message, e.Details);
                return;
            }
            this.ErrorState = new MediaClipException(e.Message) { Details = e.Details };
            Trace.TraceError("ModuleControl error {0} {1}", e.Message, e.Details);
            owner.OnModuleError(e.Message, e.Details, this.moduleControl.FlashVars, BackEndVersionInformation, MediaClipBinaries.Fingerprints);
        }

        private void moduleControl_ModuleEditPhoto(object sender, ModuleEditPhotoEventArgs e)
        {
            // A key of 0 means the name yields no media library item, and the event is dropped
            // without notifying the owner.
            long fileKey = FileHelper.GetKeyPartFromAssetFileName(e.Filename);
            if (fileKey == 0) return;
            // The item is looked up asynchronously; the edit command runs later on the UI thread,
            // while the owner is notified at once below.
            MediaLibraryHelper.BeginGetItem(fileKey, item =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.editedItems.Add(item);
                    if (this.editedItems.Any())
                    {
                        this.owner.MainView.EditImageCommand.Execute(ImageEditMode.SlideshowImageEdit);
                    }
                }));
            });
            owner.OnModuleEditPhoto(e);
        }

        private void moduleControl_ModuleSave(object sender, ModuleSaveEventArgs e)
        {
            // Read-only views never save; otherwise Save is queued on the dispatcher instead of
            // running inside the module callback.
            if (this.owner.IsReadOnlyView) return;
            this.Dispatcher.BeginInvoke(new Action(this.Save));
        }

        /// <summary>
        /// The lock is taken before the picker opens. If opening throws, the closed handler runs
        /// directly to clear the stub and release that lock, so the count stays balanced.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void moduleControl_ModuleSelectPhotos(object sender, ModuleSelectPhotosEventArgs e)
        {
            if (this.miniHubStub == null)
            {
                Lock();
                try
                {
                    this.miniHubStub = MiniHubHelper.Show(MediaCategories.Photo, "PhotobookSelectPhotos", this.miniHubStub_SelectPhotos);
                    this.miniHubStub.Closed += this.miniHubStub_Closed;
                }
                catch (Exception exception)
                {
                    miniHubStub_Closed(this, null);
                    MHStackTrace.Instance.Trace(exception);
                }
            }
        }

        /// <summary>
        /// Same flow as moduleControl_ModuleSelectPhotos, with a callback that adds the picked
        /// photos to the module's current selection.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void moduleControl_ModuleAddPhotosToSelection(object sender, ModuleAddPhotosToSelectionEventArgs e)
        {
            if (this.miniHubStub == null)
            {
                Lock();
                try
                {
                    this.miniHubStub = MiniHubHelper.Show(MediaCategories.Photo, "PhotobookSelectPhotos", this.miniHubStub_AddPhotosToSelection);
                    this.miniHubStub.Closed += this.miniHubStub_Closed;
                }
                catch (Exception exception)
                {
                    miniHubStub_Closed(this, null);
                    MHStackTrace.Instance.Trace(exception);
                }
            }
        }

        private void moduleControl_ModuleCloseComplete(object sender, ModuleCloseCompleteEventArgs e)
        {
            Trace.TraceInformation("OnModuleCloseComplete: called.");
        }

        /// <summary>
        /// Any page view marks the module as initialized and records the page name that
        /// CanForwardFileChangedNotification checks.
        /// </summary>
        private void moduleControl_ModuleTrackPageView(object sender, ModuleTrackPageViewEventArgs e)
        {
            this.isModuleInitialized = true;
            Trace.TraceInformation("OnModuleTrackPageView: ModuleName={0}, PageName={1}, ProductId={2}, ThemeUrl={3}",
                e.ModuleName, e.PageName, this.moduleControl.ProductId, e.ThemeUrl);
            this.CurrentPageName = e.PageName;
        }

        private void moduleControl_ModuleLoadImage(object sender, ModuleLoadImageEventArgs e)
        {
            // Three outcomes: an asynchronous load completes the token later from the request
            // callback, a synchronous success returns the URL at once, and a synchronous failure
            // returns the error message.
            LoadImageResult result = this.photoProject.LoadImage(e.Url);
            if (result.IsAsyncRequired)
            {
                ModuleLoadImageToken token = e.WaitForComplete();
                LoadImageRequest request = new LoadImageRequest(r =>
                {
                    if (r.HasSucceeded)
                        token.Complete(r.Url);
                    else
                        token.Error(r.ErrorMessage);
                });
                this.photoProject.BeginLoadImage(e.Url, request);
            }
            else if (result.HasSucceeded)
            {
                e.Complete(result.Url);
            }
            else
            {
                e.Error(result.ErrorMessage);
            }
        }

        private void miniHubStub_SelectPhotos(object sender, KeysAddedEventArgs e)
        {
            // Passes the project's current file keys as the old set; after adding, the module
            // reloads its albums and the callback's photo list is not used.
            IEnumerable<long> oldKeys = this.photoProject.FileKeys;
            this.photoProject.BeginAddPhotos(e.Keys, oldKeys, unknownToMediaClipPhotos =>
                this.moduleControl.ReloadAlbums());
        }

        private void miniHubStub_AddPhotosToSelection(object sender, KeysAddedEventArgs e)
        {
            // The module may return null instead of an empty array.
            string[] fileNames = this.moduleControl.GetPhotoSelectionFilenames() ?? new string[0];
            // The old set here is the keys parsed from the module's current selection file names,
            // not the project's keys.
            IEnumerable<long> oldKeys = fileNames.Select(FileHelper.GetKeyPartFromAssetFileName);
            this.photoProject.BeginAddPhotos(
                e.Keys,
                oldKeys,
                unknownToMediaClipPhotos =>
                {
                    // Photos the callback reports as unknown to the module are added to its
                    // selection before the albums reload.
                    this.moduleControl.AddPhotosToSelection(unknownToMediaClipPhotos.ToArray());
                    this.moduleControl.ReloadAlbums();
                }
            );
        }

        /// <summary>
        /// Unlock runs even when no stub is set, because it must balance the Lock taken in the
        /// select handlers on every path. Both KeysAdded handlers are removed, so the same cleanup
        /// serves either opening path.
        /// </summary>
        private void miniHubStub_Closed(object sender, EventArgs e)
        {
            if (this.miniHubStub != null)
            {
                // Unsubscribe in case this method is invoked by the moduleControl_ModuleSelectPhotos method,
                // not by the MiniHub's event itself
                this.miniHubStub.KeysAdded -= this.miniHubStub_SelectPhotos;
                this.miniHubStub.KeysAdded -= this.miniHubStub_AddPhotosToSelection;
                this.miniHubStub.Closed -= this.miniHubStub_Closed;
                this.miniHubStub = null;
            }
            Unlock();
        }

        internal void OnActivated()
        {
            // Reactivation ends any checkout so that Save works again, then applies pending photo
            // edits.
            this.IsCheckoutStarted = false;
            if (this.editedItems.Any())
            {
                var result = this.photoProject.UpdateEditedItems(this.editedItems);
                this.editedItems.Clear();
                // The module is updated only when the project reports changed photos.
                if (result.Count > 0)
                    MediaClipHelper.UpdatePhotos(this.moduleControl, result);
            }
        }

        internal void OnFilesChanged(MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Files in editedItems are skipped here, because OnActivated applies those edits.
                File[] modifiedFiles = this.photoProject.GetFilesUsedInProject(e.Modified).Where(file => !this.editedItems.Select(item => item.FileKey).Contains(file.PKFile)).ToArray();
                if (modifiedFiles.Any())
                {
                    this.photoProject.BeginUpdatePhotos(modifiedFiles, photos =>
                        {
                            // Checked when the update finishes, not when the change arrived, so
                            // changes made before the module asked for photos, or while on product
                            // or theme selection, update the project but not the module.
                            if (this.moduleControl != null && CanForwardFileChangedNotification)
                            {
                                MediaClipHelper.UpdatePhotos(this.moduleControl, photos);
                            }
                        });
                }

                // Deleted files are matched against the project in the same way and removed
                // through the project before the module is told.
                long[] deletedFileKeys = this.photoProject.GetFilesUsedInProject(e.Deleted).Select(file => file.PKFile).ToArray();
                if (deletedFileKeys.Any())
                {
                    this.photoProject.BeginRemovePhotos(deletedFileKeys,
                        filenames =>
                        {
                            if (this.moduleControl != null && CanForwardFileChangedNotification)
                            {
                                MediaClipHelper.RemovePhotos(this.moduleControl, filenames);
                            }
                        });
                }
            }));
        }

        protected override void Dispose(bool disposing)
        {
            // Cleared before disposal so any later Save is a no-op and no file change is forwarded
            // to a closing module.
            this.isModuleInitialized = false;
            this.canForwardFileChangedNotification = false;
            if (disposing)
            {
                // Clean up and dispose of child
                if (this.Child != null)
                {
                    // The module is unloaded before the control is disposed and detached from the
                    // host.
                    this.moduleControl.UnloadModule();
                    this.moduleControl.Dispose();
                    this.Child = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
