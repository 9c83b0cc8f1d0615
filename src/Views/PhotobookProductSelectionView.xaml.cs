/*
 * Product selection view that hosts a Windows Forms web browser inside WPF and keeps the view
 * model's IsOffline in step with navigation results. On Loaded it builds two property bindings to
 * the DataContext, the browser with its script object and handlers, and the forms host placed in
 * BrowserHost; Unloaded disposes them all. Navigating clears a failure flag, NavigateError sets
 * it, and Navigated copies it to IsOffline, or sets IsOffline true if reading the document throws.
 * The start page loads at first and again whenever StartPageUri changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// Interaction logic for PhotobookProductSelectionView.xaml
    /// </summary>
    [ExportView("Photobook.ProductSelection")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposable object is disposed on Unloaded event.")]
    public partial class PhotobookProductSelectionView : System.Windows.Controls.UserControl
    {
        public PhotobookProductSelectionView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }


        private void self_Loaded(Object sender, RoutedEventArgs e)
        {
            // TwoWay, so values written from Navigated reach the view model's IsOffline.
            isOfflineBinding = new PropertyBinding<Boolean>(DataContext, BindingMode.TwoWay, "IsOffline");
            startPageUriBinding = new PropertyBinding<System.Uri>(DataContext, "StartPageUri");
            // Subscribed before the first navigation, so later StartPageUri changes re-navigate
            // the browser.
            startPageUriBinding.ValueChanged += startPageUriBinding_ValueChanged;

            // Drop, shortcuts and the context menu are off. Page script reaches the view model
            // through ScriptObject, which gets null if the DataContext is not a
            // PhotobookProductSelectionViewModel.
            webbrowser = new WebBrowserEx
            {
                AllowWebBrowserDrop = false,
                ScriptErrorsSuppressed = false,
                WebBrowserShortcutsEnabled = false,
                IsWebBrowserContextMenuEnabled = false,
                ObjectForScripting = new ScriptObject(DataContext as PhotobookProductSelectionViewModel),
            };
            webbrowser.PreviewKeyDown += webBrowser_PreviewKeyDown;
            webbrowser.NavigateError += webBrowser_NavigationError;
            webbrowser.Navigating += webBrowser_Navigating;
            webbrowser.Navigated += webBrowser_Navigated;
            webbrowser.NewWindow += webBrowser_NewWindow;

            var formsHost = new NoFlickerWindowsFormsHost()
            {
                Child = webbrowser,
            };

            BrowserHost.Content = formsHost;

            // Uses the URI current at load time; later values arrive through ValueChanged.
            NavigateToStartPage(webbrowser, startPageUriBinding.Value);
        }


        private void startPageUriBinding_ValueChanged(Object sender, PropertyChangedEventArgs<System.Uri> e)
        {
            NavigateToStartPage(webbrowser, e.NewValue);
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void NavigateToStartPage(System.Windows.Forms.WebBrowser browser, System.Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            // Navigation exceptions are traced and swallowed, so a bad URI does not abort loading.
            try
            {
                browser.Navigate(uri);
            }
            catch (Exception exc)
            {
                MHStackTrace.Instance.Trace(exc);
            }
        }


        private void self_Unloaded(Object sender, RoutedEventArgs e)
        {
            // The host is detached from BrowserHost before disposal; the browser and both bindings
            // are then disposed and nulled, and a later Loaded rebuilds them.
            var formsHost = BrowserHost.Content as IDisposable;
            BrowserHost.Content = null;
            if (formsHost != null)
            {
                formsHost.Dispose();
            }

            webbrowser.Dispose();
            webbrowser = null;

            startPageUriBinding.Dispose();
            startPageUriBinding = null;

            isOfflineBinding.Dispose();
            isOfflineBinding = null;
        }


        private static void webBrowser_PreviewKeyDown(Object sender, PreviewKeyDownEventArgs e)
        {
            var wb = sender as System.Windows.Forms.WebBrowser;
            if (wb == null)
            {
                return;
            }

            // With browser shortcuts disabled, a plain F1 goes to the WPF Help command on the main
            // window; F1 with any modifier is ignored.
            if ((e.KeyCode == Keys.F1) &&
                (e.Modifiers == Keys.None))
            {
                if (wb.WebBrowserShortcutsEnabled == false)
                {
#pragma warning disable 0436
                    var instance = System.Windows.Application.Current;
                    if (instance != null)
                    {
                        var window = instance.MainWindow;
                        if (window != null)
                        {
                            ApplicationCommands.Help.Execute(null, window);
                        }
                    }
#pragma warning restore 0436
                }
            }
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId="domain", Justification="Triggers exception in no network use case.")]
        private void webBrowser_Navigated(Object sender, WebBrowserNavigatedEventArgs e)
        {
            var wb = sender as System.Windows.Forms.WebBrowser;
            if (wb == null)
            {
                return;
            }

            try
            {
                // Read only so that an inaccessible document throws here, sending control to the
                // catch that sets IsOffline to true.
                var domain = wb.Document.Domain;

                // Focus is taken only when the browser can take it and neither it nor a child
                // already has it.
                if (wb.CanFocus && (false == wb.Focused) && (false == wb.ContainsFocus))
                {
                    wb.Focus();
                }
            
                // IsOffline becomes true only if a NavigateError arrived since the last Navigating
                // event.
                isOfflineBinding.Value = isNavigationFailed;
            }
            catch (Exception exc)
            {
                MHStackTrace.Instance.Trace(exc);

                isNavigationFailed = false;
                isOfflineBinding.Value = true;
            }
        }


        private static void webBrowser_NewWindow(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every new-window request is cancelled, so navigation stays inside the embedded
            // browser.
            e.Cancel = true;
        }


        private void webBrowser_NavigationError(Object sender, WebBrowserNavigateErrorEventArgs e)
        {
            System.Diagnostics.Trace.TraceError("URL \"{0}\" returned status \"{1}\".", e.Url, e.StatusCode);

            isNavigationFailed = true;
            // The flag set here becomes IsOffline in the next Navigated handler.
            e.Cancel = true;
        }


        private void webBrowser_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            // Each new navigation starts with a cleared failure flag.
            isNavigationFailed = false;
        }


        private Boolean					isNavigationFailed;
        private WebBrowserEx			webbrowser;
        private PropertyBinding<Boolean>			isOfflineBinding;
        private PropertyBinding<System.Uri>			startPageUriBinding;
    }
}
