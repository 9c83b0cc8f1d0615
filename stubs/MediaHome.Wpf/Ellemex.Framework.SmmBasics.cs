// Stand-in for the host application's background task framework (Ellemex.Framework.SmmBasics):
// tasks that work in chunks, run one after the other on a worker thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.SmmBasics
{
	public enum TaskPriority
	{
		TableOfContents,
		Medium,
	}

	/// <summary>
	/// A background task: ProcessChunk is called until it returns false, then the task is disposed.
	/// </summary>
	public abstract class Task : IDisposable
	{
		protected Task(TaskPriority priority)
		{
			Priority = priority;
		}

		public TaskPriority Priority { get; protected set; }

		protected abstract bool ProcessChunk();

		internal bool RunChunk()
		{
			return ProcessChunk();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// Runs the added tasks on a worker thread: the more urgent priority first, in order of adding.
	/// </summary>
	public class TaskQueue
	{
		private readonly ConcurrentQueue<Task>[] queues = { new ConcurrentQueue<Task>(), new ConcurrentQueue<Task>() };
		private readonly SemaphoreSlim pending = new SemaphoreSlim(0);
		private readonly Thread thread;

		public TaskQueue()
		{
			thread = new Thread(Run) { IsBackground = true, Name = "TaskQueue" };
			thread.Start();
		}

		public void Add(Task task)
		{
			if (task == null) throw new ArgumentNullException("task");
			queues[(int)task.Priority].Enqueue(task);
			pending.Release();
		}

		private void Run()
		{
			while (true)
			{
				pending.Wait();
				Task task;
				if (!queues[0].TryDequeue(out task) && !queues[1].TryDequeue(out task))
				{
					continue;
				}

				try
				{
					while (task.RunChunk())
					{
					}
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
				finally
				{
					task.Dispose();
				}
			}
		}
	}
}
