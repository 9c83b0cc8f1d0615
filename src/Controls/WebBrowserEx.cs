using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elnolin.Plugins.Photobook.Controls
{
    /// <summary>
    /// A web browser that also reports navigation errors, which the WinForms browser does not.
    /// </summary>
    public class WebBrowserEx : WebBrowser
    {
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Raised when a page could not be loaded; setting Cancel keeps the browser's error page away.
        /// </summary>
        public event WebBrowserNavigateErrorEventHandler NavigateError;

        protected override void CreateSink()
        {
            base.CreateSink();
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new WebBrowserEventSink(this), typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                cookie.Disconnect();
                cookie = null;
            }

            base.DetachSink();
        }

        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            var handler = NavigateError;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Receives the browser control's events.
        /// </summary>
        private class WebBrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly WebBrowserEx browser;

            public WebBrowserEventSink(WebBrowserEx browser)
            {
                this.browser = browser;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                var e = new WebBrowserNavigateErrorEventArgs((string)url, (string)frame, (int)statusCode, cancel);
                browser.OnNavigateError(e);
                cancel = e.Cancel;
            }
        }
    }

    /// <summary>
    /// The page that failed and the HTTP or system status it failed with.
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : CancelEventArgs
    {
        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
            : base(cancel)
        {
            Url = url;
            Frame = frame;
            StatusCode = statusCode;
        }

        public string Url { get; private set; }

        public string Frame { get; private set; }

        public int StatusCode { get; private set; }
    }

    /// <summary>
    /// The browser control's event interface, with the one event used.
    /// </summary>
    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(271)]
        void NavigateError(
            [In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,
            [In] ref object url,
            [In] ref object frame,
            [In] ref object statusCode,
            [In, Out] ref bool cancel);
    }
}
