/*
 * Runs order uploads end to end against the replacement service. An order is created with the
 * service, its reply is parsed into an Order, and the assets are copied into the upload cache. An
 * upload task is then built on a thread with a dispatcher, queued, and awaited through
 * UploadCompleted. A success removes the cache folder and an error keeps it. A cancel deletes both
 * the cache and the service's order, and after a restart only finalized orders upload again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.PhotoService;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using PhotoService.Replacement;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	/// <summary>
	/// The upload of an order, as the shop prepares it: the order info from the service, the
	/// assets copied into the upload cache, then the upload task in the upload queue.
	/// </summary>
	public class OrderUploadTests
	{
		/// <summary>
		/// The order's layout with its assets in the upload cache.
		/// </summary>
		private static OrderUploadLayout PrepareOrder(int assetCount, out VendorOrder vendorOrder)
		{
			var photos = Enumerable.Range(0, assetCount).Select(index => new PhotoInfo(TestEnvironment.AddPhoto(320, 240))).ToList();
			// The service order maps each asset id, "asset" plus the file key, to a name carrying
			// that key, so the names in the reply can be resolved back to their photos.
			vendorOrder = TestEnvironment.Service.CreateOrder("DE", photos.ToDictionary(
				photo => "asset" + photo.FileKey, photo => FileHelper.BuildAssetFileName(photo.FileKey, "hash")));

			var reply = TestEnvironment.UploadQueue.PhotoServiceProxy.GetAssetListAndOrderInfo(vendorOrder.Id, "de", "de");
			var order = new Order(vendorOrder.Id, "Book", "de", photos, null)
			{
				UploadUrlTemplate = PhotoServiceResponseParser.ExtractUploadUrlTemplate(reply),
				ExpirationDate = PhotoServiceResponseParser.ExtractExpirationDate(reply),
				Language = "de"
			};
			// Single throws unless exactly one prepared photo carries the key read from a reply
			// name.
			var assetFiles = PhotoServiceResponseParser.ExtractAssetList(reply).ToDictionary(
				asset => asset.Key, asset => photos.Single(photo => photo.FileKey == asset.Value.GetKeyPartFromAssetFileName()).Uri.LocalPath);
			var layout = new OrderUploadLayout(order);
			layout.CopyAssets(order, assetFiles, null);
			return layout;
		}

		/// <summary>
		/// Runs the action on a thread with a dispatcher, as the plug-in runs it on the UI thread; that
		/// dispatcher never runs, so the upload progress the action makes is not shown.
		/// </summary>
		private static void AsOnTheUIThread(Action action)
		{
			// Reading CurrentDispatcher creates a dispatcher for this new thread, so the action's
			// code finds one.
			var thread = new Thread(() =>
			{
				Assert.NotNull(Dispatcher.CurrentDispatcher);
				action();
			});
			thread.Start();
			// Join returns only after the action has run, so anything the action assigns is
			// visible to the caller.
			thread.Join();
		}

		private static OrderUploadTask NewUploadTask(OrderUploadLayout layout)
		{
			OrderUploadTask task = null;
			AsOnTheUIThread(() => task = new OrderUploadTask(layout));
			return task;
		}

		private static OrderUploadTask Upload(OrderUploadTask task)
		{
			using (var completed = new ManualResetEventSlim())
			{
				task.UploadCompleted += (sender, e) => completed.Set();
				TestEnvironment.UploadQueue.EnqueueOrder(task);
				Assert.True(completed.Wait(TimeSpan.FromSeconds(30)));
			}

			return task;
		}

		[Fact]
		public void OrderUploadsItsCachedAssetsAndRemovesTheCache()
		{
			VendorOrder vendorOrder;
			var layout = PrepareOrder(2, out vendorOrder);

			var task = Upload(NewUploadTask(layout));

			Assert.Equal(OrderUploadTaskStatus.SuccessfullyCompleted, task.Status);
			Assert.Empty(vendorOrder.MissingAssets);
			Assert.All(vendorOrder.UploadedAssets.Values, data => Assert.Equal(new byte[] { 0xFF, 0xD8 }, data.Take(2)));
			Assert.False(layout.OrderUploadCacheFolder.Exists);
			Assert.Equal(100, task.UploadProgress.TotalProgress);
			Assert.True(task.UploadProgress.IsSuccessfullyDone);
		}

		[Fact]
		public void AssetThatFailsStaysNotUploadedAndTheCacheStays()
		{
			VendorOrder vendorOrder;
			var layout = PrepareOrder(2, out vendorOrder);
			// Deleting one cached file makes only that asset fail; the second asset still uploads,
			// so the task goes on past a failed asset before it ends in error.
			var lost = layout.GetAssets()[0];
			File.Delete(lost.CachedFileName);

			var task = Upload(NewUploadTask(layout));

			Assert.Equal(OrderUploadTaskStatus.AbortedDueToError, task.Status);
			Assert.Equal(new[] { lost.AssetId }, vendorOrder.MissingAssets);
			Assert.False(lost.SuccessfullyUploaded);
			Assert.True(layout.GetAssets()[1].SuccessfullyUploaded);
			Assert.True(layout.OrderUploadCacheFolder.Exists);
		}

		[Fact]
		public void AssetsTheServiceRefusesStayNotUploaded()
		{
			VendorOrder vendorOrder;
			var layout = PrepareOrder(1, out vendorOrder);
			// Removing the order from the replacement service makes it refuse the asset, so
			// progress stays at zero.
			TestEnvironment.Service.Orders.TryRemove(vendorOrder.Id, out vendorOrder);

			var task = Upload(NewUploadTask(layout));

			Assert.Equal(OrderUploadTaskStatus.AbortedDueToError, task.Status);
			Assert.False(layout.GetAssets()[0].SuccessfullyUploaded);
			Assert.Equal(0, task.UploadProgress.TotalProgress);
		}

		[Fact]
		public void CancelWhileUploadingCompletesOnTheCancelingThreadAfterTheCancelAndDeletesTheOrderAndTheCache()
		{
			VendorOrder vendorOrder;
			var layout = PrepareOrder(2, out vendorOrder);
			var task = NewUploadTask(layout);
			// Each completion records its thread and whether CancelUpload had already returned at
			// that moment.
			int cancelingThread = 0;
			bool cancelReturned = false;
			var completions = new List<Tuple<int, bool>>();
			using (var completed = new ManualResetEventSlim())
			using (var uploading = new ManualResetEventSlim())
			using (var canceled = new ManualResetEventSlim())
			{
				task.UploadCompleted += (sender, e) =>
				{
					completions.Add(Tuple.Create(Thread.CurrentThread.ManagedThreadId, cancelReturned));
					completed.Set();
				};
				// The first progress change signals that the upload is under way, then holds the
				// raising thread until the cancel is done, so the cancel lands mid-upload.
				task.UploadProgress.PropertyChanged += (sender, e) =>
				{
					uploading.Set();
					canceled.Wait(TimeSpan.FromSeconds(30));
				};
				TestEnvironment.UploadQueue.EnqueueOrder(task);
				Assert.True(uploading.Wait(TimeSpan.FromSeconds(30)));

				// The single completion must run on this canceling thread after CancelUpload has
				// returned, not from inside the cancel.
				cancelingThread = TestEnvironment.OnDispatcherThread(() =>
				{
					task.CancelUpload();
					cancelReturned = true;
					return Thread.CurrentThread.ManagedThreadId;
				});
				// Released only after the cancel, so the held upload resumes into a task that is
				// already canceled.
				canceled.Set();
				Assert.True(completed.Wait(TimeSpan.FromSeconds(30)));
			}

			// Waits up to 30 seconds for the queue to let go of the task before the checks for the
			// deleted order and cache.
			for (int wait = 0; wait < 300 && TestEnvironment.UploadQueue.ActiveTask == task; wait++)
			{
				Thread.Sleep(100);
			}

			Assert.Equal(new[] { Tuple.Create(cancelingThread, true) }, completions);
			Assert.Equal(OrderUploadTaskStatus.Canceled, task.Status);
			Assert.False(TestEnvironment.Service.Orders.ContainsKey(vendorOrder.Id));
			Assert.False(layout.OrderUploadCacheFolder.Exists);
		}

		[Fact]
		public void AfterARestartOnlyFinalizedOrdersResume()
		{
			VendorOrder finalizedOrder;
			VendorOrder openOrder;
			var finalized = PrepareOrder(1, out finalizedOrder);
			var open = PrepareOrder(1, out openOrder);
			// The task is never queued; setting OrderFinalized is what marks this order to resume,
			// and the other order stays unmarked.
			NewUploadTask(finalized).OrderFinalized = true;
			// The shop is the view shown, so the resumed order's end needs no notice, which Mono's
			// dispatcher could not post.
			Assert.True(CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().TrySelectView("Photobook.Shop"));

			// The open order's cache is checked right after the resume without waiting, so it is
			// dropped at once, while the finalized order uploads in the background and is polled
			// for.
			AsOnTheUIThread(TestEnvironment.UploadQueue.ResumeNotFinishedOrderUploads);

			Assert.False(open.OrderUploadCacheFolder.Exists);
			for (int wait = 0; wait < 300 && (finalizedOrder.MissingAssets.Any() || finalized.OrderUploadCacheFolder.Exists); wait++)
			{
				Thread.Sleep(100);
			}

			Assert.Empty(finalizedOrder.MissingAssets);
			Assert.False(finalized.OrderUploadCacheFolder.Exists);
			Assert.NotEmpty(openOrder.MissingAssets);
		}
	}
}
