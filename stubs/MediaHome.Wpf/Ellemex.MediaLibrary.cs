// Stand-in for the host application's library registry (Ellemex.MediaLibrary.MediaLibraries).
using Ellemex.Framework.MediaLibrary;

namespace Ellemex.MediaLibrary
{
	/// <summary>
	/// The libraries the application works with.
	/// </summary>
	public static class MediaLibraries
	{
		private static readonly LibraryAdapter localLibrary = new LibraryAdapter();

		/// <summary>
		/// The library on this computer.
		/// </summary>
		public static LibraryAdapter LocalLibrary
		{
			get { return localLibrary; }
		}
	}
}
