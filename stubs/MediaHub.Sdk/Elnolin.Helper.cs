// Stand-in for the host application's helpers around library items (Elnolin.Helper: drag and drop,
// downloads of cloud items, power management) and its device import (Elnolin.DeviceOperations). There
// is no cloud service or device here: a cloud item is fetched from its address.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Helper
{
	/// <summary>
	/// The format under which dragged library items travel, as an IList.
	/// </summary>
	public class DragDropHelper
	{
	}

	/// <summary>
	/// An item of a cloud service.
	/// </summary>
	public interface ICloudItem
	{
		Uri Uri { get; }
	}

	/// <summary>
	/// A file that was added to the library.
	/// </summary>
	public class NewItem
	{
		public NewItem(File fileEntity)
		{
			FileEntity = fileEntity;
		}

		public File FileEntity { get; private set; }
	}

	public class NewItemsEventArgs : EventArgs
	{
		public NewItemsEventArgs(IEnumerable<long> categories, IEnumerable<NewItem> items)
		{
			Categories = categories;
			Items = items;
		}

		public IEnumerable<long> Categories { get; private set; }

		public IEnumerable<NewItem> Items { get; private set; }
	}

	/// <summary>
	/// Downloads cloud items into the library's download folder and adds them to the library.
	/// </summary>
	public class BIUDownloadHelper
	{
		private static readonly BIUDownloadHelper instance = new BIUDownloadHelper();

		public static BIUDownloadHelper Instance
		{
			get { return instance; }
		}

		public event EventHandler<NewItemsEventArgs> AddDownloadedFile;

		/// <summary>
		/// Downloads in the background; AddDownloadedFile then reports the new files under the category.
		/// </summary>
		public void DownloadFiles(IEnumerable<ICloudItem> items, int category)
		{
			var sources = items.Select(item => item.Uri).ToList();
			ThreadPool.QueueUserWorkItem(state =>
			{
				string folder = Path.Combine(Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder, "Downloads");
				Directory.CreateDirectory(folder);
				var files = new List<NewItem>();
				foreach (var source in sources)
				{
					try
					{
						string target = Path.Combine(folder, Path.GetFileName(source.LocalPath));
						using (var client = new WebClient())
						{
							client.DownloadFile(source, target);
						}

						files.Add(new NewItem(MediaLibraries.LocalLibrary.Invoke(library => library.Import(target, MediaKind.Image, 0, 0))));
					}
					catch (WebException ex)
					{
						MHStackTrace.Instance.Trace(ex);
					}
				}

				var handler = AddDownloadedFile;
				if (handler != null)
				{
					handler(this, new NewItemsEventArgs(new long[] { category }, files));
				}
			});
		}
	}

	public static class PowerManagementHelper
	{
		/// <summary>
		/// Keeps the computer awake while background work runs; nothing to do on this machine.
		/// </summary>
		public static void SetPowerManagementMode()
		{
		}
	}
}

namespace Elnolin.DeviceOperations
{
	public class ImportTaskEventArgs : EventArgs
	{
		public IEnumerable ImportedFiles { get; private set; }

		public IEnumerable CanceledDuplicatedFiles { get; private set; }

		public bool IsTaskFinished { get; private set; }
	}

	/// <summary>
	/// The host's imports from devices. No device is attached here, so no import runs.
	/// </summary>
	public class DeviceTaskManager
	{
		private static readonly DeviceTaskManager instance = new DeviceTaskManager();

		public static DeviceTaskManager Instance
		{
			get { return instance; }
		}

		public event EventHandler<ImportTaskEventArgs> ImportCompleted
		{
			add { }
			remove { }
		}
	}
}
