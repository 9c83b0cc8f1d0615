// Stand-in for the host application's diagnostics (Ellemex.Library.Diagnostics.Trace).
namespace Ellemex.Library.Diagnostics
{
	/// <summary>
	/// Marks points of interest in the host's trace.
	/// </summary>
	public static class Trace
	{
		public static void SetMark(string mark)
		{
			System.Diagnostics.Trace.WriteLine("Mark: " + mark);
		}
	}
}
