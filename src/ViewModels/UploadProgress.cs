/*
 * Progress entry shown in two lists at once: the progress info view model and the photobook shop
 * view model. Both are resolved from the composition container when an instance is constructed.
 * Show adds the entry to both lists and Close removes it from both, each after VerifyAccess.
 * Description, details, bubble, total progress and the success flag are settable and notify only
 * on real changes. The other members are fixed: determinate, cancel button hidden, no remaining
 * time, commands that do nothing, empty info text and a null tooltip.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Async;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    public class UploadProgress : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// Resolved in field initialisers, so construction throws if either export cannot be
        /// resolved.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        private readonly PhotobookShopViewModel photobookShopViewModel = CompositionHelper.Default.Container.GetExportedValue<PhotobookShopViewModel>();

        private string description;
        private string progressDetails;
        private string progressBubble;
        private int totalProgress;
        private bool isSuccessfullyDone;

        #region interface IProgressInfo Members

        public string Description
        {
            get { return description; }
            set
            {
                // Assigning an equal string raises no notification, because string comparison is
                // by value.
                if (value != description)
                {
                    description = value;
                    ReportPropertyChanged("Description");
                }
            }
        }

        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public string ProgressDetails
        {
            get { return progressDetails; }
            set
            {
                if (value != progressDetails)
                {
                    progressDetails = value;
                    ReportPropertyChanged("ProgressDetails");
                }
            }
        }

        public string ProgressBubble
        {
            get { return progressBubble; }
            set
            {
                if (value != progressBubble)
                {
                    progressBubble = value;
                    ReportPropertyChanged("ProgressBubble");
                }
            }
        }

        /// <summary>
        /// Not clamped. The value is whatever the caller supplies, and only a different value
        /// raises a notification.
        /// </summary>
        public int TotalProgress
        {
            get { return totalProgress; }
            set
            {
                if (value != totalProgress)
                {
                    totalProgress = value;
                    ReportPropertyChanged("TotalProgress");
                }
            }
        }

        public bool IsIndeterminate
        {
            get { return false; }
        }

        public bool IsCancelButtonHidden
        {
            get { return true; }
        }

        public bool IsSuccessfullyDone
        {
            get { return isSuccessfullyDone; }
            set
            {
                if (value != isSuccessfullyDone)
                {
                    isSuccessfullyDone = value;
                    ReportPropertyChanged("IsSuccessfullyDone");
                }
            }
        }
        
        public bool HasTotalRemainTime
        {
            get { return false; }
        }

        /// <summary>
        /// Returns TimeSpan.MinValue and is paired with HasTotalRemainTime being false.
        /// </summary>
        public TimeSpan TotalRemainTime
        {
            get { return TimeSpan.MinValue; }
        }

        /// <summary>
        /// Both commands return NullCommand.Default, matching the hidden cancel button.
        /// </summary>
        public ICommand CancelCommand 
        { 
            get { return NullCommand.Default; } 
        }

        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; } 
        }

        public string ToolTip
        {
            get { return null; }
        }
        #endregion

        public void Show()
        {
            // VerifyAccess checks the calling thread before either list is touched.
            VerifyAccess();

            progressInfoViewModel.Add(this);
            // Must be matched by Close, which removes the entry from both lists in the same order.
            photobookShopViewModel.Add(this); 
        }

        public void Close()
        {
            VerifyAccess();

            progressInfoViewModel.Remove(this);
            photobookShopViewModel.Remove(this); 
        }
    }
}
