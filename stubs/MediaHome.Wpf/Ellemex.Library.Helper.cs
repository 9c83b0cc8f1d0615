// Stand-in for the host application's helpers (Ellemex.Library.Helper).
using System;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Library.Helper
{
	/// <summary>
	/// The host's worker pool: runs the callback on a pool thread. An exception the callback ends
	/// with is traced, and the program goes on.
	/// </summary>
	public static class CustomThreadPool
	{
		public static void QueueUserWorkItem(Action callback)
		{
			ThreadPool.QueueUserWorkItem(state =>
			{
				try
				{
					callback();
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
			});
		}
	}
}
