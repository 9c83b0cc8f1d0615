// Stand-in for the host application's string table (Elnolin.Sdk.Resources). It has no table: a key
// is its own text.
namespace Elnolin.Sdk.Resources
{
	public static class StringLoader
	{
		public static string LoadString(string key)
		{
			return key;
		}
	}

	/// <summary>
	/// The host's own strings.
	/// </summary>
	public static class Strings
	{
		public static string IDS_APP_TITLE { get { return StringLoader.LoadString("IDS_APP_TITLE"); } }

		public static string IDS_BROWSING_TITLE { get { return StringLoader.LoadString("IDS_BROWSING_TITLE"); } }

		public static string IDS_CREATION_TIME { get { return StringLoader.LoadString("IDS_CREATION_TIME"); } }

		public static string IDS_DELETE_ITEM { get { return StringLoader.LoadString("IDS_DELETE_ITEM"); } }

		public static string IDS_LEARN_MORE_ABOUT_PHOTO_PRODUCT { get { return StringLoader.LoadString("IDS_LEARN_MORE_ABOUT_PHOTO_PRODUCT"); } }

		public static string IDS_MODIFICATION_DATE { get { return StringLoader.LoadString("IDS_MODIFICATION_DATE"); } }

		public static string IDS_NAME { get { return StringLoader.LoadString("IDS_NAME"); } }

		public static string IDS_OPEN_FOLDER { get { return StringLoader.LoadString("IDS_OPEN_FOLDER"); } }

		public static string IDS_PLAY { get { return StringLoader.LoadString("IDS_PLAY"); } }

		public static string IDS_TYPE { get { return StringLoader.LoadString("IDS_TYPE"); } }

		public static string IDS_WARNING { get { return StringLoader.LoadString("IDS_WARNING"); } }
	}
}
