using System.IO;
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
	}
}
