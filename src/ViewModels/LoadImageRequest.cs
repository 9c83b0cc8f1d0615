using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Identifies a single asynchronous image request.
    /// </summary>
    internal class LoadImageRequest
    {
        private readonly Action<LoadImageResult> replyCallback;
        /// <summary>
        /// The dispatcher is captured from the thread that creates the request, so the request
        /// should be built on the UI thread for replies to arrive there.
        /// </summary>
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private string url;
        private string errorMessage;

        /// <summary>
        /// Initializes a new <see cref="LoadImageRequest"/>.
        /// </summary>
        /// <param name="replyCallback">The callback method that is executed if reply becomes due.</param>
        public LoadImageRequest(Action<LoadImageResult> replyCallback)
        {
            // The callback is required because every reply path invokes it without a null check.
            if (replyCallback == null)
                throw new ArgumentNullException("replyCallback");

            this.replyCallback = replyCallback;
        }

        /// <summary>
        /// Setting the URL answers the request with it, on the dispatcher.
        /// </summary>
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                Reply(LoadImageResult.CreateSuccessResult(value));
            }
        }

        /// <summary>
        /// Setting an error message answers the request with that error, on the dispatcher.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                Reply(LoadImageResult.CreateErrorResult(value));
            }
        }

        private void Reply(LoadImageResult result)
        {
            this.dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => replyCallback(result)));
        }

        /// <summary>
        /// Waits for the dispatcher and calls the reply callback.
        /// </summary>
        /// <param name="owner">The object that creates this request.</param>
        /// <param name="result">The loaded image.</param>
        public void BeginReply(PhotobookViewModel owner, LoadImageResult result)
        {
            // The reply is queued asynchronously, so a background task never waits for the UI
            // thread.
            this.dispatcher.BeginInvoke((Action)
                (() =>
                {
                    // Check whether background loading was canceled
                    if (!owner.IsBackgroundLoadingCanceled)
                    {
                        // The cancellation flag is read on the dispatcher thread when the reply
                        // runs, not when it is queued, so a cancel that happens after queuing
                        // still drops the reply.
                        replyCallback(result);
                    }
                }));
        }
    }
}
