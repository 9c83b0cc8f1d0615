// Stand-in for the host application's WPF helpers (Ellemex.Framework.Wpf.NonBlocking).
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.Framework.Wpf
{
	/// <summary>
	/// Runs a blocking action on a worker thread; a dispatcher thread keeps pumping messages until it ends.
	/// </summary>
	public static class NonBlocking
	{
		public static void Invoke(Action action)
		{
			Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
			if (dispatcher == null)
			{
				action();
				return;
			}

			Exception error = null;
			var frame = new DispatcherFrame();
			ThreadPool.QueueUserWorkItem(state =>
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					error = ex;
				}
				finally
				{
					frame.Continue = false;
					dispatcher.BeginInvoke(new Action(() => { }));
				}
			});
			Dispatcher.PushFrame(frame);

			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}
	}
}
