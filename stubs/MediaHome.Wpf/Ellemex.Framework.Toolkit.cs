// Stand-in for the host application's toolkit (Ellemex.Framework.Toolkit) and its out-of-process
// runner (Ellemex.Framework.Oops), which here runs the call in this process.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit
{
	public static class ExceptionExtensions
	{
		public static bool IsIORelatedException(this Exception exception)
		{
			return exception is IOException || exception is UnauthorizedAccessException;
		}

		public static bool IsComException(this Exception exception)
		{
			return exception is COMException;
		}
	}
}

namespace Ellemex.Framework.Oops
{
	/// <summary>
	/// Runs a call as the host's helper process would: a failure of the call comes back as the inner
	/// exception of a TargetInvocationException.
	/// </summary>
	public class OutOfProcess
	{
		private static readonly OutOfProcess defaultInstance = new OutOfProcess();

		public static OutOfProcess Default
		{
			get { return defaultInstance; }
		}

		public void Invoke<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			Invoke<T1, T2, object, object>((a, b, c) => { action(a, b); return null; }, arg1, arg2, null);
		}

		public TResult Invoke<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function, T1 arg1, T2 arg2, T3 arg3)
		{
			try
			{
				return function(arg1, arg2, arg3);
			}
			catch (Exception ex)
			{
				throw new TargetInvocationException(ex);
			}
		}
	}
}
