/*
 * Builds and parses image asset file names of the form key_hash.jpg, and turns import hashes into
 * a form used inside those names.
 */
using System;
using System.Globalization;

namespace Elnolin.Plugins.Photobook.Helper
{
	static public class FileHelper
	{
		private const string JpgFileExtension = ".jpg";
		private const string AssetFileFormat = "{0}_{1}{2}";
		private const char KeyPartSeparator = '_';
			
		public static string BuildAssetFileName(long key, string hash)
		{
			return string.Format(CultureInfo.InvariantCulture, AssetFileFormat, key, hash, JpgFileExtension);
		}

		public static long GetKeyPartFromAssetFileName(this string fileName)
		{
			long key;

			// Takes the text before the first '_', e.g. "42_ab.jpg" gives 42. A blank name, a
			// leading or missing '_', or a non-numeric prefix gives 0.
			if (!string.IsNullOrWhiteSpace(fileName) && fileName.IndexOf(KeyPartSeparator) > 0 && long.TryParse(fileName.Substring(0, fileName.IndexOf(KeyPartSeparator)), out key))
				return key;

			return 0;
		}

		public static string CreateHash(string id, long size, DateTime time)
		{
			return Ellemex.Framework.MediaLibrary.MediaLibrary.GenerateFileHashValueForImport(id, size, time).Replace("/", string.Empty);
		}
	}
}
