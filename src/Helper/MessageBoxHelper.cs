/*
 * Shows the plugin's message dialogs and reports which button closed them. Each Show method picks
 * a MessageBase type and passes it to ShowUXMessageBox. That method turns the message's button
 * definitions into buttons on a MessageBoxDlg, records the clicked button's tag and optionally
 * places an icon beside the content. EnsureInternetConnection repeats the no-connection message
 * until a connection is found or the user answers anything other than Ok.
 */
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Library.Extensions;
using Elnolin.Plugins.Photobook.Dialogs;
using Elnolin.Sdk;
using Elnolin.Sdk.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Elnolin.Plugins.Photobook.Helper
{
    /// <summary>
    /// Helper to show Message boxes specific to Photobok.
    /// </summary>
    static class MessageBoxHelper
    {
        public static bool EnsureInternetConnection()
        {
            // The connection is checked again after each dialog, so Ok means retry. Any other
            // answer, including closing the dialog, returns false.
            while (!NativeMethods.InternetGetConnectedState())
            {
                if (MessageBoxHelper.ShowNoInternetConnectivity() != PredefinedButtonId.Ok)
                {
                    return false;
                }
            }
            return true;
        }
        
        public static PredefinedButtonId ShowNoInternetConnectivity()
        {
            return MessageBoxHelper.ShowUXMessageBox<NoInternetConnectivityMessage>();
        }

        public static PredefinedButtonId ShowApplicationUpdateRequired()
        {
            return MessageBoxHelper.ShowUXMessageBox<ApplicationUpdateRequiredMessage>();
        }

        public static PredefinedButtonId ShowServerAccessError()
        {
            return MessageBoxHelper.ShowUXMessageBox<ServerAccessErrorMessage>();
        }

        public static PredefinedButtonId ShowFileCopyError()
        {
            return MessageBoxHelper.ShowUXMessageBox<FileCopyErrorMessage>();
        }

        public static PredefinedButtonId ShowFileReadError(string fileName)
        {
            return MessageBoxHelper.ShowUXMessageBox(new FileReadErrorMessage(fileName));
        }

        public static PredefinedButtonId ShowServerResponseParsingError()
        {
            return MessageBoxHelper.ShowUXMessageBox<ConnectionProblemsMessage>();
        }

        public static PredefinedButtonId ShowInternalDataInconsistentError()
        {
            // Both this method and ShowServerResponseParsingError end up showing
            // ConnectionProblemsMessage.
            return MessageBoxHelper.ShowServerResponseParsingError();
        }

        public static PredefinedButtonId ShowGoToMarketRequest()
        {
            return MessageBoxHelper.ShowUXMessageBox(new GoToMarketMessage { Title = Strings.IDS_APP_TITLE });
        }

        public static PredefinedButtonId ShowUXMessageBox<TMessageBase>() where TMessageBase : MessageBase, new()
        {
            return MessageBoxHelper.ShowUXMessageBox(new TMessageBase());
        }

        public static PredefinedButtonId ShowUXMessageBox(MessageBase msg)
        {
            // Cancel remains the result when the dialog is closed without any of its buttons being
            // clicked.
            PredefinedButtonId result = PredefinedButtonId.Cancel;
            MessageBoxDlg dlg = new MessageBoxDlg();

            // Select is lazy, so the buttons and their Click handlers are created only when the
            // foreach below enumerates it. Enumerating it a second time would create a second set.
            IEnumerable<ButtonBase> buttons = msg.Buttons.Select(cb =>
            {
                ButtonBase button = cb.Create();

                // The cast assumes each created button's Tag holds a PredefinedButtonId. The
                // handler writes into the captured result, which the method returns after
                // ShowDialog.
                button.Click += (sender, e)
                    => { result = (PredefinedButtonId)button.Tag; dlg.Close(); };

                return button;
            });

            foreach (var b in buttons)
            {
                dlg.Buttons.Add(b);
            }

            dlg.PredefinedButtons = null;
            dlg.Title = msg.Title;

            dlg.Content = msg.Icon == null ? msg.Content
                : MessageBoxHelper.CreateLayoutWithIcon(msg.Icon, msg.Content);

            // ShowDialog blocks until the dialog closes, so the result read afterwards reflects
            // the click.
            dlg.Owner = Application.Current.FindActiveWindow();
            dlg.ShowDialog();

            return result;
        }

        public static FrameworkElement CreateLayoutWithIcon(ImageSource iconSource, UIElement content)
        {
            // Column 0 has auto width and holds the icon at its natural size, top-aligned, with an
            // 8-unit gap on its right. Column 1 takes the remaining width.
            Grid grid = new Grid
            {
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition()
            },
                Children =
            {
                new Image { Stretch = System.Windows.Media.Stretch.None, Source = iconSource, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Top }

            }
            };

            // The icon stays in the default column 0. Content is placed in column 1, and like any
            // WPF element it cannot already belong to another parent.
            Grid.SetColumn(content, 1);
            grid.Children.Add(content);

            return grid;
        }
    }
}
