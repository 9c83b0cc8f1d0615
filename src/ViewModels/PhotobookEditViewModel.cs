/*
 * Runs the photobook creation and editing view, exported under two view modes, and saves the
 * editor host control's work when the view is left or the main window closes. It can move the host
 * control into a full-screen playback window. To do so it raises DetachHostControl so the docked
 * view lets go of the control, then binds the window to HostControl. When that window closes, it
 * clears the binding and raises AttachHostControl to hand the control back. The fullscreenWindow
 * field is the shared state: it decides whether full screen can be opened, enables the close
 * command, and is cleared after the cart and photo-edit module events.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.License;
    using Mediaclip.Modules.Flash.ExternalInterface;
    using Elnolin.Plugins.Photobook.Plugin;
    using Elnolin.Plugins.Photobook.Controls;
    using Elnolin.Plugins.Photobook.Dialogs;
    using Elnolin.Plugins.Photobook.Helper;
    using Elnolin.Plugins.Photobook.Properties;
    using Elnolin.Plugins.Photobook.Views;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// Provides access to the photobook editing view.
    /// </summary>    
    [ExportViewModel("Photobook.Creation")]
    [ExportViewModel("Photobook.Editing")]
    public class PhotobookEditViewModel : PhotobookMainViewModelBase, IEditImageItemsProvider
    {
        /// <summary>
        /// Set only by OpenFullScreenWindow; the window's Closing handler sets it back to null,
        /// which allows full screen to be opened again.
        /// </summary>
        private FullScreenPhotobookPlaybackWindow fullscreenWindow;

        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check. They
        /// fire just before full screen opens and just after it closes, so listeners can release
        /// and then take back the host control.
        /// </summary>
        public event EventHandler AttachHostControl = (s,e) => { };
        public event EventHandler DetachHostControl = (s, e) => { };

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotobookEditViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public PhotobookEditViewModel()
        {
            // Saves the editor when the main window closes. Dispose removes this handler so the
            // event source stops referring to this instance.
            EntryPoint.MainWindowClosing += EntryPoint_MainWindowClosing;
        }

        public override bool HasTaskbarCenterButtonCutout
        {
            get
            {
                return false;
            }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            var project = newValue as PhotobookViewModel;

            // If opening a project was successful then we are not in a situation where the notification
            // is needed anymore, neither in CreationModel nor in EditModel.
            if (project != null)
            {
                // Once a project has opened, the product-selection flag is cleared. The settings
                // are written only when the flag was actually set.
                if (Settings.Default.ShowProductSelection)
                {
                    Settings.Default.ShowProductSelection = false;
                    Settings.Default.Save();
                }
            }

            base.OnItemContextChanged(oldValue, newValue);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has taskbar menu button cutout.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has taskbar menu button cutout; otherwise, <c>false</c>.
        /// </value>
        public override bool HasTaskbarMenuButtonCutout
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets the title to display for this view
        /// </summary>
        public override string Title
        {
            get
            {
                if (this.CurrentProject == null)
                    return string.Empty;

                // The ViewMode string matches one of the two exported names, so the same instance
                // shows either the creation title or the editing title for the current product.
                return this.ViewMode == "Photobook.Creation" ?
                        PhotoproductExtensions.GetCreationViewTitle(this.CurrentProject.Product) :
                        PhotoproductExtensions.GetEditingViewTitle(this.CurrentProject.Product);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this view is read-only.
        /// </summary>
        public override bool IsReadOnlyView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether keyboard shortcuts are supported, but limited.
        /// </summary>
        public override bool IsKeyboardShortcutSupportLimited
        {
            get { return true; }
        }

        public override bool IsBrowsingView
        {
            get { return false; }
        }

        protected override void OnDeactivated()
        {
            // Record the modification date when the editing view is left
            if (this.CurrentProject != null)
            {
                // Stamps the current time as the modification date and resets the project's
                // workflow before the base class finishes deactivating.
                this.CurrentProject.ModificationDate = DateTime.Now;
                this.CurrentProject.ResetWorkflow();
            }

            base.OnDeactivated();
        }

        public override bool CanLeave
        {
            get
            {
                // Each query of CanLeave saves the host control as a side effect. The answer still
                // comes only from the base class, whatever the save did.
                Save();
                return base.CanLeave;
            }
        }


        /// <summary>
        /// Gets the full screen command.
        /// </summary>
        public ICommand FullScreenCommand
        {
            get
            {
                return new GenericCommand
                           {
                               CanExecuteCallback = _ => this.CanOpenFullScreenWindow(),
                               ExecuteCallback = _ => this.OpenFullScreenWindow()
                           };
            }
        }

        protected internal override PredefinedButtonId AskUserBeforeSendingFailureInformation()
        {
            // The error prompt matches the view mode: creating a product and editing one get
            // different messages.
            if (this.MainView.ViewMode == "Photobook.Creation")
            {
                return MessageBoxHelper.ShowUXMessageBox<CreatePhotoProductInternalErrorMessage>();
            }

            return MessageBoxHelper.ShowUXMessageBox<EditPhotoProductInternalErrorMessage>();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in the constructor, so a disposed instance no longer
                // saves on window close.
                EntryPoint.MainWindowClosing -= this.EntryPoint_MainWindowClosing;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns at most one item, the last entry of EditedItems, because Reverse followed by
        /// Take(1) keeps only that entry.
        /// </summary>
        IEnumerable IEditImageItemsProvider.Items
        {
            get
            {
                // In full screen we do not have a host control, so we cannot do edit image
                return this.HostControl != null ? this.HostControl.EditedItems.Reverse().Take(1) : null;
            }
        }

        public ImageEditMode ImageEditMode
        {
            get { return ImageEditMode.SlideshowImageEdit; }
        }

        public GroupDescription EffectiveGroupDescription
        {
            get { return null; }
        }

        private void EntryPoint_MainWindowClosing(object sender, CancelEventArgs e)
        {
            // Saving here happens only when no earlier handler has cancelled the close.
            if (e.Cancel)
            {
                // someone else wants to block closing
                return;
            }

            this.Save();
        }

        private void Save()
        {
            // Copied to a local so that the null check and the Save call use the same instance.
            PhotoproductHostControl hostControl = HostControl;
            if (hostControl != null)
            {
                hostControl.Save();
            }
        }

        public override void GoBack()
        {
            base.GoBack();

            // Leaving the view also closes any open full-screen window. Its Closing handler then
            // returns the host control to the docked view.
            if (this.fullscreenWindow != null)
            {
                this.fullscreenWindow.Close();
            }
        }

        internal override void OnModuleAddToCartComplete(ModuleAddToCartCompleteEventArgs moduleAddToCartCompleteEventArgs)
        {
            base.OnModuleAddToCartComplete(moduleAddToCartCompleteEventArgs);

            // Ends full screen once the module reports that adding to the cart is complete. The
            // field is cleared so full screen can be opened again.
            if (this.fullscreenWindow != null)
            {
                this.fullscreenWindow.Close();
                this.fullscreenWindow = null;
            }
        }

        /// <summary>
        /// Ends full screen the same way when the module asks to edit a photo.
        /// </summary>
        internal override void OnModuleEditPhoto(ModuleEditPhotoEventArgs moduleEditPhotoEventArgs)
        {
            base.OnModuleEditPhoto(moduleEditPhotoEventArgs);

            if (this.fullscreenWindow != null)
            {
                this.fullscreenWindow.Close();
                this.fullscreenWindow = null;
            }
        }

        public bool CanOpenFullScreenWindow()
        {
            // Full screen needs a project, no window already open, and a host control that is
            // neither locked nor missing the Flash player.
            return this.CurrentProject != null &&
                   this.fullscreenWindow == null &&
                   this.HostControl != null &&
                   !this.HostControl.IsLocked && !this.HostControl.IsFlashPlayerMissing;
        }

        public void OpenFullScreenWindow()
        {
            if (this.CanOpenFullScreenWindow())
            {
                // The owner is the active application window. DataContext is this instance, so the
                // window's bindings, such as CloseCommand, resolve against it.
                this.fullscreenWindow = new FullScreenPhotobookPlaybackWindow
                                            {
                                                Owner = Application.Current.FindActiveWindow(),
                                                DataContext = this
                                            };

                // Listeners must release the host control before the window takes it, since a WPF
                // element can have only one parent. The assert that follows checks for this.
                this.DetachHostControl(this, new EventArgs());
                    
                Trace.Assert(this.HostControl.Parent == null, "HostControl.Parent is not null");
                this.fullscreenWindow.SetBinding(FullScreenPhotobookPlaybackWindow.HostControlProperty, new Binding("HostControl") { Source = this });

                // The Closing handler is attached before Show, so every way of closing the window
                // goes through the hand-back path.
                this.fullscreenWindow.Closing += this.fullScreenWindow_Closing;
                this.fullscreenWindow.Show();
            }
        }

        private void fullScreenWindow_Closing(object sender, CancelEventArgs e)
        {
            // The order matters. First the handler is removed. Then clearing the binding makes the
            // window drop the control. The assert checks the control is parentless, after which
            // listeners reattach it. Last, nulling the field re-enables CanOpenFullScreenWindow.
            this.fullscreenWindow.Closing -= this.fullScreenWindow_Closing;

            BindingOperations.ClearBinding(this.fullscreenWindow, FullScreenPhotobookPlaybackWindow.HostControlProperty);

            Trace.Assert(this.HostControl.Parent == null, "HostControl.Parent is not null");
            this.AttachHostControl(this, new EventArgs());

            this.fullscreenWindow = null;
        }

        public override bool CanSwitchInBackground(MainViewModelBase newViewModel)
        {
            // Request user action for external form view models
            if (newViewModel is IAppStore)
            {
                // Switching to an app-store view needs the user's consent. Only an Ok answer
                // allows the switch; any other answer keeps this view.
                return MessageBoxHelper.ShowGoToMarketRequest() == PredefinedButtonId.Ok;
            }

            return base.CanSwitchInBackground(newViewModel);
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // The command is enabled only while full screen is open. Its execute path checks
                // the field again, so calling it without full screen does nothing.
                return new GenericCommand
                {
                    CanExecuteCallback = _ => this.fullscreenWindow != null,
                    ExecuteCallback = _ =>
                    {
                        if (this.fullscreenWindow != null)
                        {
                            this.fullscreenWindow.Close();
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Gets the shopping cart command.
        /// </summary>
        public new static ICommand WebLinkOpenCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = _ =>
                    {
                        // The web link is disposed as soon as its page has been opened.
                        using (IWebLink weblink = WebLinkHelper.CreateWebLink(WebLinkId.PrintingShoppingCart))
                        {
                            weblink.OpenPage();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Gets the get flash command.
        /// </summary>
        public ICommand GetFlashPlayerCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = _ =>
                    {
                        FlashPlayerHelper.DownloadFlashPlayer();
                        // After the Flash player download starts, this ends full screen if it is
                        // open; otherwise the close command does nothing.
                        this.CloseCommand.Execute(null);
                    }
                };
            }
        }
    }
}
