// Stand-in for the host application's helpers (Ellemex.Library.Helper).
using System;
using System.Threading;

namespace Ellemex.Library.Helper
{
	/// <summary>
	/// The host's worker pool: runs the callback on a pool thread.
	/// </summary>
	public static class CustomThreadPool
	{
		public static void QueueUserWorkItem(Action callback)
		{
			ThreadPool.QueueUserWorkItem(state => callback());
		}
	}
}
