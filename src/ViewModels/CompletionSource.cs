/*
 * Lets a caller signal completion by raising Completed, skipping it when unsubscribed.
 */
using System;

namespace Elnolin.Plugins.Photobook.ViewModels
{
	public class CompletionSource
	{
		public event EventHandler<EventArgs> Completed;

		public void ReportCompleted()
		{
			var ev = Completed;

			if (ev != null)
			{
				ev(this, new EventArgs());
			}
		}
	}
}
