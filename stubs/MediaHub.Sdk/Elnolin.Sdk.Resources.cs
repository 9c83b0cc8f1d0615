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
}
