/*
 * Runs the photobook checkout and upload flow and guards against leaving or closing while an order
 * is unfinished. StartUpload runs on the UI thread and starts a chain of stages: download the
 * asset list and order info, parse it, navigate to the shop, map assets to local files, prepare
 * the layout and progress, copy the assets, and queue the upload. Each stage passes a result
 * object carrying the Order, the CancellationTokenSource and the CompletionSource to the next
 * stage. A failed stage throws StartUploadException<T> with its result, and a matching Report
 * handler on the UI context offers a retry, which calls StartUpload again, or a cancel. The
 * activeOrder field is shared state: StartUpload sets it, the cancel paths clear it, and app store
 * purchase events mark it Finalized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Helper;
using Ellemex.License;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.PhotoService;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Plugins.Photobook.Plugin;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugins.Photobook.ViewModels
{
	/// <summary>
	/// Shop view model for Photobook views.
	/// Provides shop specific commands and properties.
	/// </summary>
	[Export]
	[ExportViewModel("Photobook.Shop")]
	public class PhotobookShopViewModel : MainViewModelBase
	{
		/// <summary>
		/// Backing store for ProgressInfo. Add skips items already present, so each info appears at
		/// most once.
		/// </summary>
		private readonly ObservableCollection<IProgressInfo> progressInfoCollection = new ObservableCollection<IProgressInfo>();

		/// <summary>
		/// An ongoing order. We need to store this so we can cancel if the application is closed.
		/// </summary>
		private Order activeOrder;

		/// <summary>
		/// Returns the live collection instance, so consumers see later Add and Remove calls
		/// through its change notifications.
		/// </summary>
		public IEnumerable<IProgressInfo> ProgressInfo
		{
			get
			{
				return this.progressInfoCollection;
			}
		}

		/// <summary>
		/// Contains uses the item's default equality, so adding an equal item a second time does
		/// nothing.
		/// </summary>
		public void Add(IProgressInfo info)
		{
			if (this.progressInfoCollection.Contains(info) == false)
				progressInfoCollection.Add(info);
		}

		/// <summary>
		/// Removing an item that is not present leaves the collection unchanged.
		/// </summary>
		public void Remove(IProgressInfo info)
		{
			progressInfoCollection.Remove(info);
		}

		public WebBrowser PagesContainer { get; set; }

		public static WebLinkId TopicId
		{
			get
			{
				// Passed as the topic to IAppStore.Load in NavigateToAppStore.
				return (WebLinkId)112087406;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PhotobookShopViewModel"/> class.
		/// </summary>
		public PhotobookShopViewModel()
		{
			// Dispose(true) removes this handler again. Until then the event source keeps a
			// reference to this instance.
			EntryPoint.MainWindowClosing += this.EntryPoint_MainWindowClosing;
		}

		#region MainViewModelBase contract

		/// <summary>
		/// Gets the title of this viewmodel.
		/// </summary>
		public override string Title
		{
			get
			{
				return Strings.IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOPRODUCT;
			}
		}

		/// <summary>
		/// Gets the library adapter used for browsing and modifying the current view library.
		/// </summary>
		protected override LibraryAdapter LibraryAdapter
		{
			get
			{
				//We allow customization but we are not supporting library actions.
				return null;
			}
		}

		/// <summary>
		/// Allow back navigation
		/// </summary>
		public override bool IsBackNavigationSupported
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Do not align task bar center button to the right.
		/// </summary>
		public override bool HasTaskbarCenterButtonCutout
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Photobook shop does not have task bar menu button.
		/// </summary>
		public override bool HasTaskbarMenuButtonCutout
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets whether currently active view is the Library view.
		/// </summary>
		public override bool IsBrowsingView
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current page is allowed to be left.
		/// </summary>
		public override bool CanLeave
		{
			get
			{
				// The base rules are checked first, so a base veto never shows the order prompt.
				if (base.CanLeave == false)
					return false;

				// Only an order that exists and is not yet Finalized triggers the prompt;
				// appStore_PhotobookPurchased sets Finalized. Reading this getter can show a
				// dialog and cancel the order, and OrderUploadCompleted also reads it.
				if (this.activeOrder != null && this.activeOrder.Finalized == false)
				{
					// Any answer other than Yes keeps the user on this page and leaves the order
					// running.
					if (UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_ORDER_CANCEL_WARNING,
										  Sdk.Resources.Strings.IDS_WARNING,
										  MessageBoxButton.YesNo) != MessageBoxResult.Yes)
						return false;

					// The order is cleared after cancelling, so a later read of CanLeave does not
					// prompt a second time.
					this.activeOrder.CancelUpload();
					this.activeOrder = null;
				}

				return true;
			}
		}
		protected override void OnActivated()
		{
			// If no IAppStore is exported, GetExportedValueOrDefault gives null and no store
			// events are subscribed.
			IAppStore appStore = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
			if (appStore != null)
			{
				appStore.PhotobookPurchased += this.appStore_PhotobookPurchased;
				appStore.PhotobookCountryMismatch += this.appStore_PhotobookCountryMismatch;
			}
		}

		protected override void OnDeactivated()
		{
			// UploadTask is set only in EnqueueOrder, so these null checks skip orders whose
			// pipeline has not reached the queue. A still-running upload gets a bubble message,
			// and a completed one has its progress closed.
			if (this.activeOrder != null && this.activeOrder.UploadTask != null && this.activeOrder.UploadTask.UploadProgress != null)
			{
				if (this.activeOrder.UploadTask.Status != OrderUploadTaskStatus.SuccessfullyCompleted)
				{
					this.activeOrder.UploadTask.UploadProgress.ProgressBubble = Strings.IDS_PHOTOBOOKPLUGIN_UPLOAD_STILL_RUNNING;
				}
				else
				{
					this.activeOrder.UploadTask.UploadProgress.Close();
				}
			}

			// Removes the handlers added in OnActivated, so store events do not reach this view
			// while it is inactive and repeated activations do not subscribe twice.
			IAppStore appStore = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
			if (appStore != null)
			{
				appStore.PhotobookPurchased -= this.appStore_PhotobookPurchased;
				appStore.PhotobookCountryMismatch -= this.appStore_PhotobookCountryMismatch;
			}

			// If the exported store is itself a view model, it is deactivated together with this
			// view.
			if (appStore is MainViewModelBase storeViewModel)
				storeViewModel.Deactivate();
		}

		#endregion MainViewModelBase contract

		/// <summary>
		/// This sequence of actions is started by the activation of photobook shop when
		/// user places an order and is invoked synchronously on app UI thread.
		/// </summary>
		/// <param name="completionSource">Completion object. Must be invoked from CopyOrderFilesAsync, even if there is some error in the sequence.</param>
		internal void StartUpload(Order order, CompletionSource completionSource)
		{
			// VerifyAccess throws when called off the dispatcher thread. This is required because
			// FromCurrentSynchronizationContext below must capture the UI context that the error
			// handlers and navigation run on.
			this.Dispatcher.VerifyAccess();

			// Replaces any earlier active order. The retry paths call StartUpload again with the
			// same order and CompletionSource.
			this.activeOrder = order;

			// Continuations given uiContext run on the UI thread, because they show message boxes
			// or navigate.
			var uiContext = TaskScheduler.FromCurrentSynchronizationContext();

			// Each attempt, including every retry, gets a new token source. The stages call Cancel
			// on it when they find Order.IsUploadCanceled set.
			var cancellationTokenSource = new CancellationTokenSource();
			var cancellationToken = cancellationTokenSource.Token;

			var prepUploadInfo = new PrepareUploadInfo { Order = order, CancellationTokenSource = cancellationTokenSource, CompletionSource = completionSource };

			cancellationToken.ThrowIfCancellationRequested();

			// Here's our sequence.
			// [In worker thread...]
			CustomThreadPool.QueueUserWorkItem(LaunchDownloadScenario);

			// The scenario continues here. State is passed via state argument. First we download the asset list and order info.
			void LaunchDownloadScenario()
			{
				// Stage one runs DownloadAssetListAndOrderInfo with the PrepareUploadInfo as
				// state. ReportUploadFailureServerUnavailable handles its failure on the UI
				// context, and DownloadingFinished receives its result. Each local function waits
				// on its own task, so the later stages nest inside this worker call.
				var downloadTask = new Task<DownloadResult>(DownloadAssetListAndOrderInfo, prepUploadInfo, cancellationToken).
					ContinueWithOnFault(ReportUploadFailureServerUnavailable, uiContext).
					ContinueWithAction(DownloadingFinished);
				downloadTask.Start();
				downloadTask.WaitAndHandleException<StartUploadException>(cancellationToken);
			}

			// Then here, after the download has finished.
			void DownloadingFinished(DownloadResult result)
			{
				// Stage two parses the response. NavigateToAppStoreIfNeeded runs on the UI context
				// before ParsingFinished, and it reports the CompletionSource complete once
				// parsing succeeds, before mapping and copying begin.
				var parseTask = new Task<ParseResult>(ParseAssetListAndOrderInfo, result, cancellationToken, TaskCreationOptions.AttachedToParent).
					ContinueWithOnFault(ReportServerResponseError, uiContext).
					ContinueWithAction(NavigateToAppStoreIfNeeded, uiContext).
					ContinueWithAction(ParsingFinished);
				parseTask.Start();
				parseTask.WaitAndHandleException<StartUploadException>(cancellationToken);
			}

			// Then here after we have the asset list.
			void ParsingFinished(ParseResult result)
			{
				// Stage three maps asset ids to local photo paths. ReportAssetListFailure handles
				// a mismatch between the asset list and the photos.
				var mapTask = new Task<MapResult>(MapAssetListToFileNames, result, cancellationToken, TaskCreationOptions.AttachedToParent).
					ContinueWithOnFault(ReportAssetListFailure, uiContext).
					ContinueWithAction(MappingFinished);
				mapTask.Start();
				mapTask.WaitAndHandleException<StartUploadException>(cancellationToken);
			}

			// Then here after we have mapping between file names and asset names.
			void MappingFinished(MapResult result)
			{
				// Stage four prepares the layout, then copies the assets in a nested task.
				// ReportCopyAssetsError handles a copy failure, and EnqueueOrder runs on the UI
				// context.
				var prepareTask = new Task<PrepareResult>(PrepareOrderUploadLayout, result, cancellationToken, TaskCreationOptions.AttachedToParent).
					ContinueWithAction(prepareResult =>
					{
						var copyTask = new Task<CopyResult>(CopyAssets, prepareResult, cancellationToken, TaskCreationOptions.AttachedToParent).
							ContinueWithOnFault(ReportCopyAssetsError, uiContext).
							ContinueWithAction(EnqueueOrder, uiContext);
						copyTask.Start();
						copyTask.WaitAndHandleException<StartUploadException>(cancellationToken);
					});
				// This stage alone is started on uiContext, because PrepareOrderUploadLayout
				// creates and shows an UploadProgress window.
				prepareTask.Start(uiContext);
				prepareTask.WaitAndHandleException<StartUploadException>(cancellationToken);
			}
		}

		/// <summary>
		/// Downloads Asset list make PhotoOrder's POST-string from PhotoOrderCreate().
		/// This method is invoked on worker thread.
		/// </summary>
		/// <param name="state">Must be a <see cref="PrepareUploadInfo"/>.</param>
		/// <returns>Just a request result object, <see cref="DownloadResult"/>.</returns>
		/// <exception cref="StartUploadException{T}"><see cref="DownloadResult"/>Order corruption, returned string is empty, or exception from server communication.</exception>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		static DownloadResult DownloadAssetListAndOrderInfo(object state)
		{
			// The state is the PrepareUploadInfo built in StartUpload.
			var prepUploadInfo = (PrepareUploadInfo)state;

			var result = new DownloadResult
			{
				Order = prepUploadInfo.Order,
				CancellationTokenSource = prepUploadInfo.CancellationTokenSource,
				CompletionSource = prepUploadInfo.CompletionSource
			};

			try
			{
				// The two-letter code of the current UI culture, for example "en" for en-US, is
				// stored on the order and sent together with its region.
				result.Order.Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				var uploadQueueManager = CompositionHelper.Default.Container.GetExportedValue<UploadQueueManager>();
				result.Text = uploadQueueManager.PhotoServiceProxy.GetAssetListAndOrderInfo(result.Order.Id, result.Order.TwoLetterIsoRegionName, result.Order.Language);
			}
			catch (Exception ex)
			{
				// Exceptions are only traced here. The empty-text check below turns both a failed
				// call and an empty reply into the same StartUploadException, which the UI side
				// handles by offering a retry.
				MHStackTrace.Instance.Trace(ex);
			}

			if (String.IsNullOrEmpty(result.Text))
			{
				throw new StartUploadException<DownloadResult>(result, "No asset list and order info.");
			}

			return result;
		}

		/// <summary>
		/// Parses asset list and order info. Validates if all items are present.
		/// This method is invoked on worker thread.
		/// </summary>
		/// <param name="state">Must be a <see cref="DownloadResult"/>.</param>
		/// <returns>Just a request result object, <see cref="ParseResult"/>.</returns>
		/// <exception cref="StartUploadException{T}"><see cref="ParseResult"/>Parsing failed on xml part.</exception>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		static ParseResult ParseAssetListAndOrderInfo(object state)
		{
			// The state is the DownloadResult from stage one.
			var downloadResult = (DownloadResult)state;
			var result = new ParseResult
			{
				Order = downloadResult.Order,
				CancellationTokenSource = downloadResult.CancellationTokenSource,
				CompletionSource = downloadResult.CompletionSource
			};

			// If the user already cancelled the upload, the token is cancelled and the result is
			// returned with XmlSnippet and AssetList left unset.
			if (downloadResult.Order.IsUploadCanceled)
			{
				downloadResult.CancellationTokenSource.Cancel();
				return result;
			}

			try
			{
				// Each extraction reads the same response text. An exception is traced and the
				// missing values are caught by the check below.
				result.XmlSnippet = PhotoServiceResponseParser.ExtractPhotoOrderPostParameters(downloadResult.Text);
				result.AssetList = PhotoServiceResponseParser.ExtractAssetList(downloadResult.Text);
				result.Order.UploadUrlTemplate = PhotoServiceResponseParser.ExtractUploadUrlTemplate(downloadResult.Text);
				result.Order.ExpirationDate = PhotoServiceResponseParser.ExtractExpirationDate(downloadResult.Text);
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}

			// Every one of the four values is required. An ExpirationDate still equal to
			// DateTime.MinValue, the default for DateTime, counts as missing.
			if (result.XmlSnippet == null || result.AssetList == null || result.Order.UploadUrlTemplate == null || result.Order.ExpirationDate == DateTime.MinValue)
			{
				var message = String.Format(CultureInfo.InvariantCulture,
											"GetAssetListAndOrderInfo have returned corrupted xml-response. Text: {0}",
											downloadResult.Text);

				Trace.Fail(message);
				// The message includes the whole response text, so the trace shows what the server
				// sent.
				throw new StartUploadException<ParseResult>(result, message);
			}

			return result;
		}

		/// <summary>
		/// Navigates to Photobook shop if this view is not active and reports checkout completion.
		/// </summary>
		void NavigateToAppStoreIfNeeded(ParseResult result)
		{
			// The country code is added only when navigation is needed, because the snippet is
			// used solely as the store query string.
			if (!IsActive)
			{
				// Before we navigate to shop, add the country code parameter.
				var xmlSnippet = PhotoServiceResponseParser.AddCountryCodeToXmlSnippet(result.XmlSnippet, result.Order.TwoLetterIsoRegionName);
				NavigateToAppStore(xmlSnippet, result.Order);
			}

			// Checkout completion is reported whether or not navigation happened, as soon as the
			// response has parsed.
			result.CompletionSource.ReportCompleted();//Report succesful checkout procedure.
		}

		/// <summary>
		/// Create the source-to-target filename mapping. This mapping is a member of a PrepareResult
		/// object.
		/// This method is invoked on worker thread.
		/// </summary>
		/// <param name="state">Must be a <see cref="ParseResult"/>.</param>
		/// <returns>Just a request result object, <see cref="MapResult"/>.</returns>
		/// <exception cref="StartUploadException{T}"><see cref="MapResult"/>Asset list vs FileKey mismatch.</exception>
		static MapResult MapAssetListToFileNames(object state)
		{
			var parseResult = (ParseResult) state;
			var result = new MapResult
			{
				AssetToFilenameMapping = new Dictionary<string, string>(parseResult.AssetList.Count),
				Order = parseResult.Order,
				CancellationTokenSource = parseResult.CancellationTokenSource,
				CompletionSource = parseResult.CompletionSource
			};

			Trace.TraceInformation("Photolist:");
			var fileKeyToImageFileMap = new Dictionary<long, string>();
			foreach (var item in parseResult.Order.PhotoInfos)
			{
				var fileKey = item.FileKey;
				var fileName = item.Uri.LocalPath;
				fileKeyToImageFileMap[fileKey] = fileName;
				Trace.TraceInformation("{0} -> {1}", fileKey, fileName);
			}

			// Each AssetList key is an asset id and each value is an asset file name whose key
			// part must match a photo. For example, asset "a1" whose name yields key 42, with a
			// photo of FileKey 42 at C:\p.jpg, gives mapping["a1"] = C:\p.jpg.
			foreach (var item in parseResult.AssetList.Keys)
			{
				var assetName = parseResult.AssetList[item];
				var fileKey = FileHelper.GetKeyPartFromAssetFileName(assetName);

				string fileName;
				if (fileKeyToImageFileMap.TryGetValue(fileKey, out fileName))
				{
					result.AssetToFilenameMapping[item] = fileName;
				}
				else
				{
					var message = String.Format(CultureInfo.InstalledUICulture,
												"Assets list must match photos list. Asset {0} not found in photolist.",
												assetName);
					Trace.Fail(message);
					// A single unmatched asset aborts the whole stage, and ReportAssetListFailure
					// then offers a retry or a cancel.
					throw new StartUploadException<MapResult>(result, message);
				}
			}

			return result;
		}

		/// <summary>
		/// Prepares the upload layout of the order and shows the upload progress.
		/// </summary>
		/// <param name="state">Must be a <see cref="MapResult"/>.</param>
		/// <returns>State to proceed in the scenario, <see cref="PrepareResult"/>.</returns>
		/// <remarks>Shouldn't throw any exceptions.</remarks>
		static PrepareResult PrepareOrderUploadLayout(object state)
		{
			// The state is the MapResult from stage three. Its mapping is passed on unchanged.
			var prepareState = (MapResult)state;

			var result = new PrepareResult
			{
				AssetToFilenameMapping = prepareState.AssetToFilenameMapping,
				Order = prepareState.Order,
				CancellationTokenSource = prepareState.CancellationTokenSource,
				CompletionSource = prepareState.CompletionSource,
				Layout = new OrderUploadLayout(prepareState.Order),
				Progress = new UploadProgress
				{
					Description = Strings.IDS_PHOTOBOOKPLUGIN_UPLOAD_PREPARATION_IN_PROGRESS
				}
			};

			// Safe to show here because this stage is started on the UI context. CopyAssets closes
			// the window in its finally block.
			result.Progress.Show();

			return result;
		}

		/// <summary>
		/// Copies the mapped files through the layout and reports progress to prepared.Progress.
		/// The returned Layout is what EnqueueOrder builds the upload task from.
		/// </summary>
		static CopyResult CopyAssets(object state)
		{
			var prepared = (PrepareResult)state;
			var copyResult = new CopyResult
			{
				Order = prepared.Order,
				CancellationTokenSource = prepared.CancellationTokenSource,
				CompletionSource = prepared.CompletionSource,
				Layout = prepared.Layout
			};

			// The dispatcher is captured before the copy, because this method runs on a worker and
			// the progress window must be closed on its own thread.
			var dispatcher = prepared.Layout.Dispatcher;

			try
			{
				prepared.Layout.CopyAssets(prepared.Order, prepared.AssetToFilenameMapping, prepared.Progress);
			}
			catch (Exception ex)
			{
				// The exception is kept so ReportCopyAssetsError can choose the dialog by its
				// type.
				copyResult.Exception = ex;
				copyResult.Layout = null;

				throw new StartUploadException<CopyResult>(copyResult, "Assets copying failed.", ex);
			}
			finally
			{
				// Runs on success and on failure, and BeginInvoke queues the close without
				// blocking the worker.
				dispatcher.BeginInvoke((Action)prepared.Progress.Close);
			}

			return copyResult;
		}

		/// <summary>
		/// Runs on the UI context after a successful copy.
		/// </summary>
		void EnqueueOrder(CopyResult input)
		{
			var uploadQueueManager = CompositionHelper.Default.Container.GetExportedValue<UploadQueueManager>();
			// A cancel that arrives during copying removes the order's cache folder and cancels
			// the token instead of queuing the order.
			if (input.Order.IsUploadCanceled == true)
			{
				input.Layout.RemoveOrderUploadCacheFolder();
				input.CancellationTokenSource.Cancel();
			}
			else
			{
				var uploadTask = new OrderUploadTask(input.Layout);
				// The completion handler is attached before the task is queued.
				uploadTask.UploadCompleted += this.OrderUploadCompleted;

				// Storing the task on the order is what OnDeactivated, OrderUploadCompleted and
				// the window-closing check look at.
				input.Order.UploadTask = uploadTask;
				uploadQueueManager.EnqueueOrder(uploadTask);
			}
		}

		void ReportUploadFailureServerUnavailable(AggregateException aggregateException)
		{
			// Returning false leaves other exception types unhandled, and
			// AggregateException.Handle rethrows them in a new AggregateException. The handlers
			// below follow the same pattern for their own stage type.
			aggregateException.Handle(exception =>
			{
				var startUploadException = exception as StartUploadException<DownloadResult>;
				if (startUploadException == null)
					return false;

				var downloadResult = startUploadException.Result;

				UploadFailureServerUnavailable(downloadResult.Order, downloadResult.CompletionSource);

				return true;
			});
		}

		void ReportServerResponseError(AggregateException aggregateException)
		{
			aggregateException.Handle(exception =>
			{
				var startUploadException = exception as StartUploadException<ParseResult>;
				if (startUploadException == null)
					return false;

				var parseResult = startUploadException.Result;

				ServerResponseFailure(parseResult.Order, parseResult.CompletionSource);

				return true;
			});
		}

		void ReportAssetListFailure(AggregateException aggregateException)
		{
			aggregateException.Handle(exception =>
			{
				var startUploadException = exception as StartUploadException<MapResult>;
				if (startUploadException == null)
					return false;

				var mapResult = startUploadException.Result;

				AssetsListFailure(mapResult.Order, mapResult.CompletionSource);

				return true;
			});
		}

		void ReportCopyAssetsError(AggregateException aggregateException)
		{
			aggregateException.Handle(exception =>
			{
				var startUploadException = exception as StartUploadException<CopyResult>;
				if (startUploadException == null)
					return false;

				var copyResult = startUploadException.Result;

				// An IO-related error gets the retry-or-cancel dialog.
				if (copyResult.Exception.IsIORelatedException())
				{
					UploadFailureFileCopyError(copyResult.Order, copyResult.CompletionSource);
				}

				// A corrupted file cancels the order outright and navigates back. Any other
				// exception type still returns true below, so it is marked handled without a
				// dialog.
				if (copyResult.Exception is FileCorruptedException)
				{
					var fileException = copyResult.Exception as FileCorruptedException;
					// The [FILE_NAME] placeholder is replaced with the name of the unreadable
					// file.
					var errorMessageText = Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT1.
						Replace("[FILE_NAME]", fileException.CorruptedFileName);

					UXMessageBox.Show(errorMessageText, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TITLE);

					if (activeOrder != null)
					{
						activeOrder.CancelUpload();
						activeOrder = null;
					}

					GoBack();
				}

				return true;
			});
		}

		/// <summary>
		/// TryAgain restarts the whole pipeline with the same order and CompletionSource, and any
		/// other button leads to the cancel confirmation. The three methods below work the same way
		/// and differ only in the dialog they show.
		/// </summary>
		void UploadFailureServerUnavailable(Order order, CompletionSource completionSource)
		{
			var result = MessageBoxHelper.ShowServerAccessError();

			if (result == PredefinedButtonId.TryAgain)
			{
				StartUpload(order, completionSource);
			}
			else
			{
				ShowOrderCancelWarningMessage(order, completionSource);
			}
		}

		void UploadFailureFileCopyError(Order order, CompletionSource completionSource)
		{
			var result = MessageBoxHelper.ShowFileCopyError();

			if (result == PredefinedButtonId.TryAgain)
			{
				StartUpload(order, completionSource);
			}
			else
			{
				ShowOrderCancelWarningMessage(order, completionSource);
			}
		}

		void ServerResponseFailure(Order order, CompletionSource completionSource)
		{
			var result = MessageBoxHelper.ShowServerResponseParsingError();

			if (result == PredefinedButtonId.TryAgain)
			{
				StartUpload(order, completionSource);
			}
			else
			{
				ShowOrderCancelWarningMessage(order, completionSource);
			}
		}

		void AssetsListFailure(Order order, CompletionSource completionSource)
		{
			var result = MessageBoxHelper.ShowInternalDataInconsistentError();

			if (result == PredefinedButtonId.TryAgain)
			{
				StartUpload(order, completionSource);
			}
			else
			{
				ShowOrderCancelWarningMessage(order, completionSource);
			}
		}

		/// <summary>
		/// Yes cancels the order, reports completion and goes back. No restarts the upload, so the
		/// flow loops until the user confirms the cancel or an attempt succeeds.
		/// </summary>
		void ShowOrderCancelWarningMessage(Order order, CompletionSource completionSource)
		{
			if (UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_ORDER_CANCEL_WARNING, Sdk.Resources.Strings.IDS_WARNING, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				if (activeOrder != null)
				{
					activeOrder.CancelUpload();
					activeOrder = null;
				}
				// Completion is reported on this path too, so the caller's CompletionSource is
				// finished even when the order is abandoned.
				completionSource.ReportCompleted();
				GoBack();
			}
			else
			{
				StartUpload(order, completionSource);
			}
		}

		internal void OrderUploadCompleted(object sender, UploadCompletedEventArgs e)
		{
			var completedTask = e.CompletedTask;

			// Only the task of the current order counts here. A cancelled upload clears the order
			// and then tries to switch to the browsing view; with the order cleared, CanLeave only
			// applies the base check.
			if (activeOrder != null && activeOrder.UploadTask == completedTask)
			{
				if (completedTask.Status == OrderUploadTaskStatus.Canceled)
				{
					this.activeOrder = null;

					if (this.CanLeave)
						MainView.TrySelectView("Photobook.Browsing");
				}
			}

			// When the user is elsewhere, a finalized successful upload is announced. BeginInvoke
			// places the message box and the Close call on this view's dispatcher.
			if (MainView.CurrentViewModel != this)
			{
				if (completedTask != null && completedTask.Status == OrderUploadTaskStatus.SuccessfullyCompleted && completedTask.OrderFinalized)
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						// The [PROJECT_NAME] placeholder is replaced with the photobook's name in
						// both the title and the message.
						var notificationTitle = Strings.IDS_PHOTOBOOKPLUGIN_NAME_UPLOAD.Replace("[PROJECT_NAME]", completedTask.PhotobookName);
						var notificationMessage = Strings.IDS_PHOTOBOOKPLUGIN_UPLOAD_FINALIZED_SUCCESFULLY.Replace("[PROJECT_NAME]", completedTask.PhotobookName);

						UXMessageBox.Show(notificationMessage, notificationTitle, MessageBoxButton.OK, completedTask.Order.CoverThumbnailImage);

						completedTask.UploadProgress.Close();
					}));
				}
			}
		}

		/// <summary>
		/// The store page is loaded with the XML snippet as its query string, then this shop view
		/// is selected with the order as its parameter.
		/// </summary>
		void NavigateToAppStore(string xmlSnippet, Order order)
		{
			var appStore = CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
			if (appStore != null)
				appStore.Load(TopicId, appPageId: -1, queryString: xmlSnippet);

			MainView.TrySelectView("Photobook.Shop", order);
		}

		private void appStore_PhotobookPurchased(object sender, PhotobookPurchasedEventArgs e)
		{
			// The order becomes Finalized only when its Id is among the purchased reference ids.
			// After that, CanLeave and window closing no longer warn about an unfinished order.
			if (e != null && this.activeOrder != null)
			{
				foreach (var referenceId in e.ReferenceIds)
				{
					if (this.activeOrder.Id == referenceId)
						this.activeOrder.Finalized = true;
				}
			}
		}

		private void appStore_PhotobookCountryMismatch(object sender, EventArgs e)
		{
			// A finalized order is kept, but the view always switches to browsing.
			if (this.activeOrder != null && this.activeOrder.Finalized == false)
			{
				this.activeOrder.CancelUpload();
				this.activeOrder = null;
			}

			this.MainView.TrySelectView("Photobook.Browsing");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				EntryPoint.MainWindowClosing -= EntryPoint_MainWindowClosing;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The user is warned when closing would lose an unfinished order or pending uploads.
		/// Setting Cancel keeps the window open.
		/// </summary>
		private void EntryPoint_MainWindowClosing(object sender, CancelEventArgs e)
		{
			// Ok, someone else is already handling cancelation. We'll ignore
			// this event.
			if (e.Cancel == true)
				return;

			// For an unfinished order, Yes cancels it and lets the window close, and No blocks the
			// close.
			if (this.activeOrder != null && this.activeOrder.Finalized == false)
			{
				if (UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_NOT_FINALIZED_WARNING,
									  Sdk.Resources.Strings.IDS_WARNING,
									  MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					this.activeOrder.CancelUpload();
					this.activeOrder = null;
				}
				else
				{
					e.Cancel = true;
				}
			}
			else
			{
				var photobookQueue = CompositionHelper.Default.Container.GetExportedValue<UploadQueueManager>();

				// A finalized order whose pipeline has not yet reached EnqueueOrder has no
				// UploadTask, but closing would still lose it.
				var orderFinalizedAndNoQueueTask = this.activeOrder != null &&
													this.activeOrder.Finalized &&
													this.activeOrder.UploadTask == null;

				if (photobookQueue.IsEmpty == false || orderFinalizedAndNoQueueTask)
				{
					var activeTask = photobookQueue.ActiveTask;

					// The active queue task's expiration is preferred, and the active order's
					// expiration is used when there is no active task.
					var expirationDate = activeTask != null ? activeTask.ExpirationDate : this.activeOrder.ExpirationDate;
					// The cast truncates toward zero, so 2.7 days ahead shows 2. An expiration 3.2
					// days in the past gives -3, which is raised to 0.
					var days = (int)(expirationDate - DateTime.Now).TotalDays;
					if (days < 0) days = 0;

					var warningText =
						Strings.IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_FINALIZED_WARNING.
							Replace("[NUMBER]", days.ToString(System.Globalization.CultureInfo.CurrentCulture));

					if (UXMessageBox.Show(warningText,
										  Sdk.Resources.Strings.IDS_WARNING,
										  MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						// Yes aborts the running upload and lets the window close.
						photobookQueue.AbortActiveUploadTask();
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}

		#region Nested type: CopyResult

		/// <summary>
		/// Result of the copy stage. Layout is set to null and Exception is filled when copying
		/// fails.
		/// </summary>
		class CopyResult
		{
			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }

			public OrderUploadLayout Layout { get; set; }

			/// <summary>
			/// The only optional property, to be filled when encountering errors
			/// </summary>
			public Exception Exception { get; set; }
		}

		#endregion

		#region Nested type: DownloadResult

		/// <summary>
		/// Result of the download stage. Text is the raw reply from the photo service.
		/// </summary>
		class DownloadResult
		{
			/// <summary>
			/// Content: At least Xml fragment containing PhotoOrderPost parameters, AssetList and UploadUrlTemplate.
			/// </summary>
			public string Text { get; set; }

			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }
		}

		#endregion

		#region Nested type: MapResult

		/// <summary>
		/// Result of the mapping stage. It holds one entry per asset, keyed by asset id.
		/// </summary>
		class MapResult
		{
			/// <summary>
			/// Match each returned asset id to each returned filename in trial order.
			/// </summary>
			public IDictionary<string, string> AssetToFilenameMapping { get; set; }

			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }
		}

		#endregion

		#region Nested type: ParseResult

		/// <summary>
		/// Result of the parse stage. XmlSnippet becomes the store query string, and AssetList maps
		/// asset ids to asset file names.
		/// </summary>
		class ParseResult
		{
			public string XmlSnippet { get; set; }

			public IDictionary<string, string> AssetList { get; set; }

			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }
		}

		#endregion

		#region Nested type: PrepareResult

		/// <summary>
		/// Input to the copy stage. Progress is the window that CopyAssets closes.
		/// </summary>
		class PrepareResult
		{
			public IDictionary<string, string> AssetToFilenameMapping { get; set; }

			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }

			public UploadProgress Progress { get; set; }

			public OrderUploadLayout Layout { get; set; }
		}

		#endregion

		#region Nested type: PrepareUploadInfo

		/// <summary>
		/// The initial state given to the download stage by StartUpload.
		/// </summary>
		class PrepareUploadInfo
		{
			public Order Order { get; set; }

			public CancellationTokenSource CancellationTokenSource { get; set; }

			public CompletionSource CompletionSource { get; set; }
		}

		#endregion
	}
}
