// Stand-in for the host application's shared settings (Elnolin.Sdk.Properties).
namespace Elnolin.Sdk.Properties
{
	/// <summary>
	/// Settings the host's parts share: here, how many projects of each product there are.
	/// </summary>
	public class CommonSettings
	{
		private static readonly CommonSettings instance = new CommonSettings();

		public static CommonSettings Instance
		{
			get { return instance; }
		}

		public int PhotobookCount { get; set; }

		public int CalendarCount { get; set; }

		public int GreetingCardCount { get; set; }
	}
}
