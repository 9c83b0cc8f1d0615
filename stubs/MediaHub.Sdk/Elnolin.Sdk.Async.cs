// Stand-in for the host application's progress panel (Elnolin.Sdk.Async).
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Async
{
	public interface IProgressInfoViewModel
	{
		void Add(IProgressInfo info);

		void Remove(IProgressInfo info);
	}

	/// <summary>
	/// The progress entries the host's progress panel shows.
	/// </summary>
	[Export(typeof(IProgressInfoViewModel))]
	public class ProgressInfoViewModel : IProgressInfoViewModel
	{
		private readonly ObservableCollection<IProgressInfo> items = new ObservableCollection<IProgressInfo>();

		public void Add(IProgressInfo info)
		{
			items.Add(info);
		}

		public void Remove(IProgressInfo info)
		{
			items.Remove(info);
		}
	}
}
