/*
 * Converts photos to JPEG files through ImageManager, either resized as thumbnails or at full
 * size. It also queues photo updates and removals to a ModuleControl on the WPF UI thread. The
 * thumbnail path returns false on any error, while ExportToJpeg catches only ExternalException and
 * returns nothing.
 */
using System;
using Ellemex.Framework.MediaHome.Helper;
using Ellemex.Framework.MediaLibrary.Helper;
using System.Drawing;
using System.IO;
using Mediaclip.Modules.Flash.ExternalInterface;
using System.Diagnostics;
using Mediaclip.Modules.Flash.ExternalInterface.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Size = System.Drawing.Size;

namespace Elnolin.Plugins.Photobook.Helper
{
	static internal class MediaClipSize
	{
		public static readonly Size Thumbnail = new Size(64, 48);
		public static readonly Size Web = new Size(600, 600);
	}

	static internal class MediaClipHelper
	{
		/// <summary>
		/// The outer catch also covers errors raised before the inner try, such as an invalid
		/// target path passed to the FileInfo constructor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static bool CreateThumbnail(string source, string target, Size size)
		{
			try
			{
				return InternalCreateThumbnail(source, target, size);
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				return false;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static bool InternalCreateThumbnail(string source, string target, Size size)
		{
			bool success = false;
			var targetFile = new FileInfo(target);

			try
			{
				using (var manager = new ImageManager(source))
				{
					if (!targetFile.Directory.Exists)
					{
						targetFile.Directory.Create();
					}

					// Steps run in this order: load, resize, apply orientation, then write the
					// JPEG. The target folder is created first if it is missing.
					manager.Init();
					manager.Resize(size);
					manager.AutoOrientate();
					manager.ExportToJpeg(target);
					success = true;
				}
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}

			if (!success)
			{
				Trace.TraceError(@"The thumbnail {0} from {1} was not created.", target, source);
			}

			return success;
		}

		public static void ExportToJpeg(string source, string target)
		{
			bool success = false;

			try
			{
				using (var manager = new ImageManager(source))
				{
					string directory = Path.GetDirectoryName(target) ?? string.Empty;

					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}

					manager.Init();
					manager.AutoOrientate();
					manager.ExportToJpeg(target);
					success = true;
				}
			}
			catch (System.Runtime.InteropServices.ExternalException ex)
			{
				Trace.Fail(ex.ToString());
			}

			if (!success)
			{
				Trace.TraceError(@"JPEG {0} from {1} was not created.", target, source);
			}
		}

		public static void UpdatePhotos(this ModuleControl moduleControl, IDictionary<string, Photo> photosToUpdate)
		{
			foreach (var item in photosToUpdate)
			{
				// Copied so each queued lambda captures its own entry.
				var itemToUpdate = item;
				// Posts one Background-priority call per photo, and the method returns before any
				// update runs.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => moduleControl.UpdatePhoto(itemToUpdate.Value, itemToUpdate.Key)));
			}
		}

		public static void RemovePhotos(this ModuleControl moduleControl, IEnumerable<string> filenames)
		{
			foreach (var filename in filenames)
			{
				var filenameToRemove = filename;
				// Queued the same way as UpdatePhotos, with one removal per file name.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => moduleControl.RemovePhoto(filenameToRemove)));
			}
		}
	}
}
