/*
 * Base view model for photobook screens that owns a hosted module control tied to the current
 * project and tears it down when navigation leaves the project. Once a project is the item
 * context, LoadHostControl creates the host control. Clearing the context, GoBack, a module error
 * or an update prompt drops the control, and the HostControl setter disposes the old instance
 * either at once or after it unloads. Module errors and update requests are queued on the
 * dispatcher, prompt the user, and then navigate back. A view-mode handler clears the project when
 * this view is inactive and the newly shown view cannot navigate back. Subclasses supply the
 * failure-information prompt and may override the mode string.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Mediaclip.Modules.Flash.ExternalInterface;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Sdk;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    public abstract class PhotobookMainViewModelBase : MainViewModelBase, IDropTarget, ILastViewSupport
    {
        #region data
        /// <summary>
        /// Backing field for HostControl. Replace it only through the setter so the previous
        /// instance is disposed.
        /// </summary>
        private PhotoproductHostControl hostControl = null;
        #endregion

        #region abstract
        /// <summary>
        /// Subclass-specific prompt shown before failure details are sent. OnModuleError collects
        /// and sends them only when this returns DposYes.
        /// </summary>
        protected internal abstract PredefinedButtonId AskUserBeforeSendingFailureInformation();
        #endregion

        #region constructor
        protected PhotobookMainViewModelBase()
            : base()
        {
            // register view mode changed handler for going back from project automatically
            MainView.ViewModeChanged += MainView_ViewModeChanged;

            MainView.RegisterNonDropTargetViewMode("Photobook.Creation");
            MainView.RegisterNonDropTargetViewMode("Photobook.Editing");
            MainView.RegisterNonDropTargetViewMode("Photobook.Order");
            MainView.RegisterNonDropTargetViewMode("Photobook.Shop");

            // IsLoading follows HostControl.IsLoading with this as the source. The setter reports
            // HostControl changed, so the binding path re-evaluates whenever the control is
            // replaced or set to null.
            BindingOperations.SetBinding(this, IsLoadingProperty, new Binding("HostControl.IsLoading") { Source = this });
        }
        #endregion

        #region Properties
        /// <summary>
        /// Direct cast of ItemContext: it is null when there is no project and throws if
        /// ItemContext holds another type.
        /// </summary>
        public PhotobookViewModel CurrentProject { get { return (PhotobookViewModel)ItemContext; } }

        public virtual bool IsReadOnlyView { get { return true; } }

        public PhotoproductHostControl HostControl
        {
            get { return hostControl; }
            set 
            {
                // Assigning the instance already held does nothing, so there is no disposal and no
                // re-initialisation.
                if (hostControl != value)
                {
                    if (hostControl != null)
                    {
                        // A control that is still loaded is disposed only when its Unloaded event
                        // fires, so it is not torn down while displayed. A control that is not
                        // loaded is disposed immediately.
                        if (hostControl.IsLoaded)
                        {
                            hostControl.Unloaded += (s, e) => ((IDisposable)s).Dispose();
                        }
                        else
                        {
                            hostControl.Dispose();
                        }
                    }

                    // The new control is stored before InitModule runs, so HostControl already
                    // returns it while the module initialises.
                    hostControl = value;
                    if (hostControl != null)
                    {
                        WaitCursor.Start();
                        hostControl.InitModule();
                    }

                    // Raised after the old control is handled and the new one is initialised,
                    // which refreshes the IsLoading binding and any other binding on HostControl.
                    ReportPropertyChanged("HostControl");
                }
            }
        }

        /// <summary>
        /// Sealed, so every photobook view works against the local library.
        /// </summary>
        protected sealed override LibraryAdapter LibraryAdapter { get { return MediaLibraries.LocalLibrary; } }

        /// <summary>
        /// Default mode string. The order view overrides it with "orderOnly" and the playback view
        /// with "viewOnly".
        /// </summary>
        public virtual string AppMode { get { return "normal"; } }
        #endregion

        #region public Methods
        public override void GoBack()
        {
            // Base navigation runs first. The host control is then released, and the setter
            // disposes it.
            base.GoBack();
            HostControl = null;
        }
        #endregion

        #region overrides

        protected override void OnActivated()
        {
            base.OnActivated();

            // The host control exists only after LoadHostControl, so activation may happen without
            // one.
            if (HostControl != null)
            {
                HostControl.OnActivated();
            }
        }

        protected override void OnDeactivated()
        {
            // Background loading of the project is stopped before base deactivation runs.
            if (CurrentProject != null)
            {
                CurrentProject.StopBackgroundLoading();
            }
            base.OnDeactivated();
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            // Both names derive from ItemContext, so both are reported.
            ReportPropertyChanged("CurrentProject", "Title");

            // Clearing the project releases the host control, so a module does not outlive its
            // project.
            if (CurrentProject == null)
            {
                HostControl = null;
            }

            // Recorded even when the project is cleared. The LastView getter then returns null.
            SaveAsLastView();
        }
        #endregion

        #region internal Methods

        /// <summary>
        /// Lazily creates the control for the current project, and repeated calls reuse it. Without
        /// a project, Trace.Fail raises an assertion through the trace listeners and nothing is
        /// created.
        /// </summary>
        internal void LoadHostControl()
        {
            if (CurrentProject != null)
            {
                if (HostControl == null)
                {
                    HostControl = new PhotoproductHostControl(this);
                }
            }
            else
            {
                Trace.Fail("loading HostControl without project");
            }
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            base.OnFilesChanged(sender, e);

            if (HostControl != null)
            {
                HostControl.OnFilesChanged(e);
            }
        }

        /// <summary>
        /// No-op hook for subclasses.
        /// </summary>
        internal virtual void OnModuleAddToCartComplete(ModuleAddToCartCompleteEventArgs moduleAddToCartCompleteEventArgs) { }

        internal virtual void OnModuleEditPhoto(ModuleEditPhotoEventArgs moduleEditPhotoEventArgs) { }

        internal void OnApplicationUpdateRequired()
        {
            // The prompt and navigation are queued on this view model's dispatcher instead of
            // running on the caller's thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MessageBoxHelper.ShowApplicationUpdateRequired() == PredefinedButtonId.DposYes)
                {
                    // GetExportedValueOrDefault yields null when nothing exports
                    // IApplicationUpdate, in which case the update check is skipped.
                    IApplicationUpdate applicationUpdate = CompositionHelper.Default.Container.GetExportedValueOrDefault<IApplicationUpdate>();
                    if (applicationUpdate != null)
                    {
                        applicationUpdate.CheckForUpdates(true);
                    }
                }

                // Navigates back whether or not the user accepted the update.
                GoBack();
            }));
        }

        internal void OnDownloadFailed(Exception exception, string flashVars, System.Collections.Generic.IEnumerable<Fingerprint> fingerprints)
        {
            // The exception message and full text become the module error message and details,
            // with empty back-end version information.
            OnModuleError(exception.Message, exception.ToString(), flashVars, String.Empty, fingerprints);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void OnModuleError(string message, string details, string flashVars, string backEndVersionInformation, System.Collections.Generic.IEnumerable<Fingerprint> fingerprints)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (AskUserBeforeSendingFailureInformation() == PredefinedButtonId.DposYes)
                {
                    FailureInformation failureInformation = new FailureInformation
                    {
                        MediaClipMessage = message,
                        MediaClipDetails = details,
                        FlashVars = flashVars,
                        BackEndVersionInformation = backEndVersionInformation,
                        Fingerprints = fingerprints
                    };
                    // A failure while collecting or sending is logged and swallowed, so GoBack
                    // below still runs.
                    try
                    {
                        failureInformation.Collect();
                        failureInformation.Send();
                    }
                    catch (Exception exc)
                    {
                        Trace.TraceError("Sending failure information failed. " + exc);
                        // COM and IO-related errors are only written to the trace log. Any other
                        // error is also passed to MHStackTrace.Instance.Trace.
                        if (!exc.IsComException() && !exc.IsIORelatedException())
                        {
                            MHStackTrace.Instance.Trace(exc);
                        }
                    }
                }

                GoBack();
            }));
        }
        #endregion

        #region event handler
        private void MainView_ViewModeChanged(object sender, EventArgs e)
        {
            // The check is queued on the dispatcher rather than run inside the event.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // For example, if this view is inactive and the new view does not support back
                // navigation, the project is cleared. OnItemContextChanged then drops the host
                // control.
                if (!IsActive && MainView.CurrentViewModel != null && !MainView.CurrentViewModel.IsBackNavigationSupported)
                {
                    ItemContext = null;
                }
            }));
        }
        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Returns 0 for every drag and insertion index, and Drop does nothing.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            return 0;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
        }

        #endregion

        ILastView ILastViewSupport.LastView
        {
            get
            {
                if (CurrentProject == null) return null;

                // GetExportedValue throws if the contract name has no single export. The key is
                // set on each access from the current project.
                IKeyedLastView result = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Projects.Photobook");
                result.Key = CurrentProject.SlideshowKey;
                return result;
            }
        }
    }
}
