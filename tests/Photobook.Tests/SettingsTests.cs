/*
 * Checks that ExpandString replaces braced placeholders with the values of other settings, and
 * that an unknown placeholder stays as literal text while the known ones beside it still expand.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Properties;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void PlaceholdersExpandThroughOtherSettings()
		{
			var settings = new Settings();
			Assert.Equal(settings.PhotoServicesHostUrl + "/PhotoService/", settings.ExpandString(settings.PhotoServiceBaseUrl));
			Assert.Equal(settings.PhotoServicesHostUrl + "/ECommerceBridge/Modules/Launcher.swf", settings.ExpandString(settings.LauncherSwfUrl));
			Assert.Equal(ProjectLayout.MediaClipBinariesFolder.FullName + "\\Launcher.swf", settings.ExpandString(settings.LauncherSwfPath));
		}

		[Fact]
		public async Task UnknownPlaceholdersStayAndTheKnownOnesBesideThemExpand()
		{
			var settings = new Settings();
			// The expansion runs on a task with a ten-second limit, so a placeholder that never
			// resolves fails the test instead of hanging it.
			var expanding = Task.Run(() => settings.ExpandString("{LocalMediaClip}|{Unknown}|{PhotoServicesHostUrl}"));

			Assert.Same(expanding, await Task.WhenAny(expanding, Task.Delay(TimeSpan.FromSeconds(10))));
			Assert.Equal(ProjectLayout.MediaClipBinariesFolder.FullName + "|{Unknown}|" + settings.PhotoServicesHostUrl, await expanding);
		}
	}
}
