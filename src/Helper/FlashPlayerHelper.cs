/*
 * Opens the player download page with the executable registered for iexplore.exe. It does nothing
 * if that registry command is missing.
 */
using System.Diagnostics;
using Microsoft.Win32;

namespace Elnolin.Plugins.Photobook.Helper
{
	static public class FlashPlayerHelper
	{
		public static void DownloadFlashPlayer()
		{
			using (RegistryKey iexploreCommandKey = Registry.ClassesRoot.OpenSubKey(@"Applications\iexplore.exe\shell\open\command"))
			{
				if (null == iexploreCommandKey) return;

				string registryEntry = iexploreCommandKey.GetValue(null) as string;
				if (null == registryEntry) return;

				// Drops the " %1" placeholder to leave the executable path.
				string registryPath = registryEntry.Replace(" %1", string.Empty);
				Process.Start(registryPath, "http://get.adobe.com/flashplayer");
			}
		}
	}
}
