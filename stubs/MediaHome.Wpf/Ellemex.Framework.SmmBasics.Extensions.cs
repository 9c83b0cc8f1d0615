// Stand-in for the host application's file extensions (Ellemex.Framework.SmmBasics.Extensions).
using System;
using System.IO;

namespace Ellemex.Framework.SmmBasics.Extensions
{
	public static class FileInfoExtensions
	{
		/// <summary>
		/// The file's last write time, or DateTime.MinValue when it does not exist or can't be read.
		/// </summary>
		public static DateTime SafeLastWriteTimeUtc(this FileInfo file)
		{
			try
			{
				file.Refresh();
				return file.Exists ? file.LastWriteTimeUtc : DateTime.MinValue;
			}
			catch (IOException)
			{
				return DateTime.MinValue;
			}
			catch (UnauthorizedAccessException)
			{
				return DateTime.MinValue;
			}
		}
	}
}
