// Stand-in for the host application's helpers (Elnolin.Sdk.Helper): enum attributes, web links, the
// application's version, view settings. The licence stays in force: the trial has expired and no
// serial is in use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Ellemex.License;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// A description that is a key of the string table.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
	{
		public LocalizableDescriptionAttribute(string resourceKey)
			: base(resourceKey)
		{
		}

		public override string Description
		{
			get { return StringLoader.LoadString(DescriptionValue); }
		}
	}

	/// <summary>
	/// The serial the application runs under.
	/// </summary>
	public class UsedSerialInfo
	{
		internal UsedSerialInfo(int oem)
		{
			this.oem = oem;
		}

		private readonly int oem;

		public int GetOEM()
		{
			return oem;
		}
	}

	/// <summary>
	/// The application's licence: no serial is in use, so the trial is over.
	/// </summary>
	public static class LicenseHelper
	{
		private static readonly UsedSerialInfo noSerial = new UsedSerialInfo(0);

		public static UsedSerialInfo UsedSerial
		{
			get { return noSerial; }
		}

		public static bool IsTrialExpired()
		{
			return true;
		}
	}

	public static class EnumAttributeHelper
	{
		/// <summary>
		/// The attribute of the enum member, if it has one.
		/// </summary>
		public static bool TryGetAttribute<TAttribute>(Enum value, out TAttribute attribute) where TAttribute : Attribute
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			attribute = field == null ? null : (TAttribute)Attribute.GetCustomAttribute(field, typeof(TAttribute));
			return attribute != null;
		}
	}

	/// <summary>
	/// A page of the host's web site.
	/// </summary>
	public interface IWebLink : IDisposable
	{
		void OpenPage();
	}

	/// <summary>
	/// Makes links to the host's web pages: the appSettings value "WebLinkBaseUrl" with the link's id.
	/// </summary>
	public static class WebLinkHelper
	{
		public static IWebLink CreateWebLink(WebLinkId id)
		{
			string baseUrl = ConfigurationManager.AppSettings["WebLinkBaseUrl"] ?? "http://localhost/weblink";
			return new WebLink(new Uri(String.Format(CultureInfo.InvariantCulture, "{0}?id={1}", baseUrl, (int)id)));
		}

		private sealed class WebLink : IWebLink
		{
			private readonly Uri uri;

			public WebLink(Uri uri)
			{
				this.uri = uri;
			}

			public void OpenPage()
			{
				Process.Start(uri.AbsoluteUri);
			}

			public void Dispose()
			{
			}
		}
	}

	public static class SolutionExplorerHelper
	{
		/// <summary>
		/// The file version of the application's program.
		/// </summary>
		public static string GetExeVersion()
		{
			Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			var attribute = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyFileVersionAttribute));
			return attribute != null ? attribute.Version : entry.GetName().Version.ToString();
		}
	}

	/// <summary>
	/// How each view of a group shows its items: thumbnail size and display mode per view key.
	/// </summary>
	public class ViewSettingCollection
	{
		private readonly Dictionary<string, double> thumbnailSizes = new Dictionary<string, double>();
		private readonly Dictionary<string, MediaItemDisplayMode> displayModes = new Dictionary<string, MediaItemDisplayMode>();

		public ViewSettingCollection(string key)
		{
			Key = key;
		}

		public string Key { get; private set; }

		public double DefaultThumbnailSize { get; set; }

		public double GetThumbnailSize(string viewKey)
		{
			double size;
			return thumbnailSizes.TryGetValue(viewKey, out size) ? size : DefaultThumbnailSize;
		}

		public void SetThumbnailSize(string viewKey, double size)
		{
			thumbnailSizes[viewKey] = size;
		}

		public MediaItemDisplayMode GetMediaItemDisplayMode(string viewKey)
		{
			MediaItemDisplayMode mode;
			return displayModes.TryGetValue(viewKey, out mode) ? mode : MediaItemDisplayMode.Thumbnail;
		}

		public void SetMediaItemDisplayMode(string viewKey, MediaItemDisplayMode mode)
		{
			displayModes[viewKey] = mode;
		}
	}
}
