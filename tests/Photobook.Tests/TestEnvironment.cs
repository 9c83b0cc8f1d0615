using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Async;
using Elnolin.Sdk.ViewModels;
using PhotoService.Replacement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elnolin.Plugins.Photobook.Tests
{
	/// <summary>
	/// What the tests share, set up once: a library folder of their own, the photo-service
	/// replacement on this machine with the plug-in's settings pointed at it, and the container with
	/// the parts the tested jobs use.
	/// </summary>
	internal static class TestEnvironment
	{
		private static readonly object SyncRoot = new object();
		private static PhotoServiceReplacement service;
		private static Dispatcher uiDispatcher;

		public static PhotoServiceReplacement Service
		{
			get
			{
				lock (SyncRoot)
				{
					if (service == null)
					{
						MediaLibrary.DefaultLibraryFolder = Path.Combine(Path.GetTempPath(), "PhotobookTests", Guid.NewGuid().ToString("N"));
						var listener = new TcpListener(IPAddress.Loopback, 0);
						listener.Start();
						int port = ((IPEndPoint)listener.LocalEndpoint).Port;
						listener.Stop();
						service = new PhotoServiceReplacement(port);
						service.Start();
						Settings.Default["PhotoServicesHostUrl"] = service.BaseAddress;
						Settings.Default["RestMyNeroServiceUrl"] = service.BaseAddress;
						CompositionHelper.Default.Container = new CompositionContainer(new TypeCatalog(
							typeof(UploadQueueManager), typeof(PhotobookShopViewModel), typeof(ProgressInfoViewModel), typeof(MainViewModel), typeof(AppStoreViewModel)));
					}

					return service;
				}
			}
		}

		public static UploadQueueManager UploadQueue
		{
			get
			{
				var unused = Service;
				return CompositionHelper.Default.Container.GetExportedValue<UploadQueueManager>();
			}
		}

		/// <summary>
		/// A JPEG photo of the size in the library, with its library item.
		/// </summary>
		public static LibraryItemViewModel AddPhoto(int width, int height)
		{
			var unused = Service;
			string folder = Path.Combine(MediaLibrary.DefaultLibraryFolder, "Photos");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".jpg");
			using (var bitmap = new Bitmap(width, height))
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.SteelBlue);
				}

				bitmap.Save(path, ImageFormat.Jpeg);
			}

			return MediaLibraries.LocalLibrary.Invoke(library =>
			{
				var file = library.Import(path, MediaKind.Image, width, height);
				file.Folder = System.Linq.Queryable.Single(library.Entities.Folder, folder2 => folder2.PKFolder == file.FKFolder);
				return new LibraryItemViewModel(file);
			});
		}

		/// <summary>
		/// Runs the function on a thread with a running dispatcher, as the plug-in's UI thread is; the
		/// one such thread is started at the first call.
		/// </summary>
		public static T OnDispatcherThread<T>(Func<T> function)
		{
			lock (SyncRoot)
			{
				if (uiDispatcher == null)
				{
					using (var started = new ManualResetEventSlim())
					{
						new Thread(() =>
						{
							uiDispatcher = Dispatcher.CurrentDispatcher;
							started.Set();
							Dispatcher.Run();
						}) { IsBackground = true }.Start();
						started.Wait();
					}
				}
			}

			T result = default(T);
			using (var done = new ManualResetEventSlim())
			{
				uiDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					result = function();
					done.Set();
				}));
				done.Wait();
			}

			return result;
		}
	}
}
