// Stand-in for the host application's extension methods (Ellemex.Library.Extensions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ellemex.Library.Extensions
{
	public static class ApplicationExtensions
	{
		/// <summary>
		/// The application's active window, else its main window.
		/// </summary>
		public static Window FindActiveWindow(this Application application)
		{
			if (application == null)
			{
				return null;
			}

			return application.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? application.MainWindow;
		}
	}

	public static class EnumerableExtensions
	{
		public static bool IsNullOrEmpty(this IEnumerable source)
		{
			if (source == null)
			{
				return true;
			}

			var enumerator = source.GetEnumerator();
			try
			{
				return !enumerator.MoveNext();
			}
			finally
			{
				var disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// The index of the first item that matches, or -1.
		/// </summary>
		public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			int index = 0;
			foreach (var item in source)
			{
				if (predicate(item))
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		/// <summary>
		/// A collection view over the items, with the first item current.
		/// </summary>
		public static ICollectionView CreateView<T>(this IEnumerable<T> source)
		{
			var view = new ListCollectionView(source.ToList());
			view.MoveCurrentToFirst();
			return view;
		}
	}

	public static class IOExtensions
	{
		/// <summary>
		/// Whether the path lies in the directory. With forcePrefix the path must start with the
		/// directory's path; else it may also be relative to it.
		/// </summary>
		public static bool ContainsPath(this DirectoryInfo directory, string path, bool forcePrefix)
		{
			if (directory == null || String.IsNullOrEmpty(path))
			{
				return false;
			}

			string directoryPath = directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = (forcePrefix || Path.IsPathRooted(path)) ? Path.GetFullPath(path) : Path.GetFullPath(Path.Combine(directory.FullName, path));
			return fullPath.StartsWith(directoryPath, StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class VisualTreeExtensions
	{
		/// <summary>
		/// The nearest ancestor of the type in the visual tree, or null.
		/// </summary>
		public static T TryFindAncestor<T>(this DependencyObject element) where T : DependencyObject
		{
			var current = element == null ? null : VisualTreeHelper.GetParent(element);
			while (current != null && !(current is T))
			{
				current = VisualTreeHelper.GetParent(current);
			}

			return current as T;
		}
	}
}
