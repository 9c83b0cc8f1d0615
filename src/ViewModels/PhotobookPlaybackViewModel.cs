/*
 * Plays a project in its own fullscreen window. Play checks the internet connection and CanPlay,
 * then creates a window owned by the active window. It sets the project as ItemContext and binds
 * the window's HostControl to this view model. However the window closes, through CloseCommand,
 * GoBack or directly, the Closing handler unhooks itself, clears the binding and the field, and
 * clears ItemContext, which makes the base release the host control. A non-null fullscreenWindow
 * marks playback as open and blocks a second Play.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Dialogs;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Views;
using Elnolin.Sdk;
using Elnolin.Sdk.Async;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Binding = System.Windows.Data.Binding;
using Ellemex.License;
using Ellemex.Library.Extensions;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [Export]
    public class PhotobookPlaybackViewModel : PhotobookMainViewModelBase
    {
        #region data

        /// <summary>
        /// Non-null only while a playback window is open. It is set in Play and cleared in the
        /// Closing handler.
        /// </summary>
        private FullScreenPhotobookPlaybackWindow fullscreenWindow;
        #endregion

        /// <summary>
        /// Resolved from the composition container on every access.
        /// </summary>
        public static PhotobookPlaybackViewModel Instance
        {
            get
            {
                return CompositionHelper.Default.Container.GetExportedValue<PhotobookPlaybackViewModel>();
            }
        }

        public override string Title { get { return string.Empty; } }

        public override string AppMode { get { return "viewOnly"; } }

        public override bool IsBrowsingView { get { return false; } }

        public override void GoBack()
        {
            base.GoBack();
            // base.GoBack releases the host control first. Closing the window then runs the
            // Closing handler, which clears ItemContext.
            if (fullscreenWindow != null)
            {
                fullscreenWindow.Close();
            }
        }

        public bool CanPlay(PhotobookViewModel item)
        {
            // Only one playback window at a time: while one is open, every item is refused.
            if (fullscreenWindow != null) return false;
            if (item == null) return false;
            return item.CanPlay();
        }

        public void Play(PhotobookViewModel item)
        {
            // Without a connection, Play returns before CanPlay is checked, so no window is
            // created.
            if (!MessageBoxHelper.EnsureInternetConnection()) return;

            if (CanPlay(item))
            {
                fullscreenWindow = new FullScreenPhotobookPlaybackWindow { Owner = Application.Current.FindActiveWindow(), DataContext = this };
                ItemContext = item;
                // The window's HostControl now follows this view model's HostControl, including a
                // later LoadHostControl or a release.
                BindingOperations.SetBinding(this.fullscreenWindow, FullScreenPhotobookPlaybackWindow.HostControlProperty, new Binding("HostControl") { Source = this });
                fullscreenWindow.Closing += fullScreenWindow_Closing;
                fullscreenWindow.Show();
            }
        }

        /// <summary>
        /// Unsubscribes first so it runs once per window. The binding is cleared before the field
        /// is nulled, and clearing ItemContext lets the base drop the host control. The close is
        /// never cancelled.
        /// </summary>
        void fullScreenWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            fullscreenWindow.Closing -= fullScreenWindow_Closing;
            BindingOperations.ClearBinding(this.fullscreenWindow, FullScreenPhotobookPlaybackWindow.HostControlProperty);
            fullscreenWindow = null;

            ItemContext = null;
        }

        public ICommand CloseCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => this.fullscreenWindow != null,
                    ExecuteCallback = e =>
                    {
                        if (fullscreenWindow != null)
                        {
                            this.fullscreenWindow.Close();
                        }
                    }
                };
            }
        }

        public static ICommand WebLinkOpenCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = e =>
                    {
                        using (IWebLink link = WebLinkHelper.CreateWebLink(WebLinkId.PhotoProductHint))
                        {
                            link.OpenPage();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// An instance property because, after starting the download, it closes this view model's
        /// playback window.
        /// </summary>
        public ICommand GetFlashPlayerCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = e =>
                        {
                            FlashPlayerHelper.DownloadFlashPlayer();
                            // When no window is open, Execute finds fullscreenWindow null and does
                            // nothing.
                            CloseCommand.Execute(null);
                        },
                };
            }
        }

        /// <summary>
        /// Shows the view-specific error prompt; only DposYes leads OnModuleError to send failure
        /// information.
        /// </summary>
        protected internal override PredefinedButtonId AskUserBeforeSendingFailureInformation()
        {
            return MessageBoxHelper.ShowUXMessageBox<ViewPhotoProductInternalErrorMessage>();
        }
    }
}
