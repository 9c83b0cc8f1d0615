using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Elnolin.Sdk;

namespace Elnolin.Plugins.Photobook.Plugin
{
    /// <summary>
    /// Started by the host once it has composed the plug-in: passes the host main window's closing on
    /// to the plug-in's views and resumes the uploads of orders left unfinished.
    /// </summary>
    [Export(typeof(IEntryPoint))]
    internal class EntryPoint : IEntryPoint
    {
        /// <summary>
        /// Raised when the host main window is about to close. The handlers run in turn with the same
        /// arguments, so a handler sees whether an earlier one cancelled.
        /// </summary>
        public static event CancelEventHandler MainWindowClosing;

        public void Start()
        {
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            CompositionHelper.Default.Container.GetExportedValue<UploadQueueManager>().ResumeNotFinishedOrderUploads();
        }

        private static void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            var handler = MainWindowClosing;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
