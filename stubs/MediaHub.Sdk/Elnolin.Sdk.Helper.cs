// Stand-in for the host application's helpers (Elnolin.Sdk.Helper). The licence stays in force:
// the trial has expired and no serial is in use.
using System;
using System.ComponentModel;
using Elnolin.Sdk.Resources;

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
}
