// Stand-in for the host application's exception logger (Ellemex.Framework.MediaLibrary.Helper.MHStackTrace).
using System;

namespace Ellemex.Framework.MediaLibrary.Helper
{
	/// <summary>
	/// Writes traced exceptions to the trace listeners.
	/// </summary>
	public class MHStackTrace
	{
		private static readonly MHStackTrace instance = new MHStackTrace();

		public static MHStackTrace Instance
		{
			get { return instance; }
		}

		public void Trace(Exception exception)
		{
			System.Diagnostics.Trace.TraceError(exception == null ? "(null)" : exception.ToString());
		}
	}
}
