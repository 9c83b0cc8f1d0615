/*
 * View model exported for the "Photobook.Order" view mode. It reuses the base host-control
 * lifecycle, reports "orderOnly" as its mode, has no taskbar cutouts, limits keyboard shortcuts,
 * and is not a browsing view. Errors raise an order-specific prompt, and two static commands open
 * a hint web link and start the player download.
 */
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Ellemex.License;
using Ellemex.Library.Extensions;
using Elnolin.Plugins.Photobook.Dialogs;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.Views;
using Elnolin.Sdk.Async;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Binding = System.Windows.Data.Binding;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportViewModel("Photobook.Order")]
    public class PhotobookOrderViewModel : PhotobookMainViewModelBase
    {
        public override bool HasTaskbarCenterButtonCutout { get { return false; } }

        public override bool HasTaskbarMenuButtonCutout { get { return false; } }

        public override bool IsKeyboardShortcutSupportLimited { get { return true; } }

        public override string Title { get { return Strings.IDS_PHOTOBOOKPLUGIN_PREVIEW_ORDER_TITLE; } }

        public override string AppMode { get { return "orderOnly"; } }

        public override bool IsBrowsingView { get { return false; } }

        /// <summary>
        /// The returned button decides in OnModuleError whether failure information is sent. Only
        /// DposYes sends it.
        /// </summary>
        protected internal override PredefinedButtonId AskUserBeforeSendingFailureInformation()
        {
            return MessageBoxHelper.ShowUXMessageBox<OrderPhotoProductInternalErrorMessage>();
        }

        /// <summary>
        /// Each get returns a new command. The link is disposed right after its page opens.
        /// </summary>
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
        /// Each get returns a new command with no CanExecute callback, so it is always executable.
        /// </summary>
        public static ICommand GetFlashPlayerCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = e => FlashPlayerHelper.DownloadFlashPlayer(),
                };
            }
        }
    }
}
