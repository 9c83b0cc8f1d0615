/*
 * Extension methods that attach a continuation to a task for a single outcome (success, fault or
 * cancellation) and then return the original task instead of the continuation, so several calls
 * can be chained on it. Each continuation is created with AttachedToParent, so a parent task
 * running the calling code waits for it. Shorter overloads supply CancellationToken.None and
 * TaskScheduler.Default. A separate helper waits on a task and swallows only inner exceptions of a
 * chosen type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Plugins.Photobook.ViewModels
{
	public static class TaskExtensions
	{
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static Task<TIn> ContinueWithResult<TIn, TOut>(this Task<TIn> self, Func<TIn, TOut> function, CancellationToken cancellationToken, TaskScheduler scheduler)
		{
			// Runs only when self ran to completion, so reading t.Result cannot throw; the TOut
			// value function returns is dropped, since self is returned.
			self.ContinueWith(t => function(t.Result), cancellationToken, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.AttachedToParent, scheduler);
			return self;
		}

		public static Task<TIn> ContinueWithResult<TIn, TOut>(this Task<TIn> self, Func<TIn, TOut> function, TaskScheduler scheduler)
		{
			return ContinueWithResult(self, function, CancellationToken.None, scheduler);
		}

		public static Task<TIn> ContinueWithResult<TIn, TOut>(this Task<TIn> self, Func<TIn, TOut> function, CancellationToken cancellationToken)
		{
			// TaskScheduler.Default runs the continuation on the thread pool rather than in the
			// caller's context.
			return ContinueWithResult(self, function, cancellationToken, TaskScheduler.Default);
		}

		public static Task<TIn> ContinueWithResult<TIn, TOut>(this Task<TIn> self, Func<TIn, TOut> function)
		{
			return ContinueWithResult(self, function, CancellationToken.None);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static Task<T> ContinueWithOnFault<T>(this Task<T> self, Action<AggregateException> action, TaskScheduler scheduler)
		{
			// Runs only when self faulted, so t.Exception is the AggregateException holding its
			// errors.
			self.ContinueWith(t => action(t.Exception), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.AttachedToParent, scheduler);
			return self;
		}

		public static Task<T> ContinueWithOnFault<T>(this Task<T> self, Action<AggregateException> action)
		{
			return ContinueWithOnFault(self, action, TaskScheduler.Default);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static Task<T> ContinueWithOnCancel<T>(this Task<T> self, Action<T> action, TaskScheduler scheduler)
		{
			// A canceled task has no result, so the action gets the default value.
			self.ContinueWith(t => action(default(T)), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.AttachedToParent, scheduler);
			return self;
		}

		public static Task<T> ContinueWithOnCancel<T>(this Task<T> self, Action<T> action)
		{
			return ContinueWithOnCancel(self, action, TaskScheduler.Default);
		}

     [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static Task<T> ContinueWithAction<T>(this Task<T> self, Action<T> action, CancellationToken cancellationToken, TaskScheduler scheduler)
		{
			// Same filter as ContinueWithResult; canceling cancellationToken before self finishes
			// cancels the continuation, so action never runs.
			self.ContinueWith(t => action(t.Result), cancellationToken, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.AttachedToParent, scheduler);
			return self;
		}

		public static Task<T> ContinueWithAction<T>(this Task<T> self, Action<T> action, CancellationToken cancellationToken)
		{
			return ContinueWithAction(self, action, cancellationToken, TaskScheduler.Default);
		}

		public static Task<T> ContinueWithAction<T>(this Task<T> self, Action<T> action, TaskScheduler scheduler)
		{
			return ContinueWithAction(self, action, CancellationToken.None, scheduler);
		}

		public static Task<T> ContinueWithAction<T>(this Task<T> self, Action<T> action)
		{
			return ContinueWithAction(self, action, CancellationToken.None);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
		public static void WaitAndHandleException<TException>(this Task self, CancellationToken cancellationToken)
		{
			try
			{
				// On cancellation Wait throws OperationCanceledException, which this catch does
				// not handle.
				self.Wait(cancellationToken);
			}
			catch (AggregateException e)
			{
				// Handle rethrows only the inner exceptions the predicate rejects; with inner
				// TimeoutException and IOException and TException set to IOException, a new
				// AggregateException holding just the TimeoutException escapes.
				e.Handle(exception => exception is TException);
			}
		}
	}
}
