// Stand-in for the host application's "last view" feature (Elnolin.Sdk.Features.LastView): the main
// view saves the last view of the view it leaves and of the view shown at the end, and a view model
// may save itself; at the next start the host opens it again, or its default view.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// A view the application can open again; it is exported under its Name.
	/// </summary>
	public interface ILastView
	{
		string Name { get; }

		IDictionary<string, object> Configuration { get; }

		bool TrySelectView(IDictionary<string, object> configuration);
	}

	public interface IKeyedLastView : ILastView
	{
		long Key { get; set; }
	}

	public interface ILastViewSupport
	{
		ILastView LastView { get; }
	}

	/// <summary>
	/// Opens a view mode with an item context.
	/// </summary>
	public class SimpleLastView : ILastView
	{
		private readonly IMainViewModel mainView;
		private readonly Dictionary<string, object> configuration = new Dictionary<string, object>();

		public SimpleLastView(IMainViewModel mainView)
		{
			this.mainView = mainView;
		}

		public string Name { get; set; }

		public string ViewMode { get; set; }

		public object ItemContext { get; set; }

		public IEnumerable<string> NeededPlugins { get; set; }

		public IDictionary<string, object> Configuration
		{
			get { return configuration; }
		}

		public virtual bool TrySelectView(IDictionary<string, object> configuration)
		{
			return ItemContext == null ? mainView.TrySelectView(ViewMode) : mainView.TrySelectView(ViewMode, ItemContext);
		}
	}

	/// <summary>
	/// A last view that can open only once its item is loaded; until then it waits for the loaded event.
	/// </summary>
	public abstract class DeferredSimpleLastView : SimpleLastView
	{
		protected DeferredSimpleLastView(IMainViewModel mainView)
			: base(mainView)
		{
		}

		/// <summary>
		/// Raised when the items have loaded without the one this view opens.
		/// </summary>
		public event EventHandler ItemMissing;

		protected abstract Func<bool> LoadedFunc { get; }

		protected abstract void AttachLoadedEventHandler(EventHandler handler);

		protected abstract void DetachLoadedEventHandler(EventHandler handler);

		public override bool TrySelectView(IDictionary<string, object> configuration)
		{
			if (LoadedFunc())
			{
				return base.TrySelectView(configuration);
			}

			EventHandler handler = null;
			handler = (sender, e) =>
			{
				DetachLoadedEventHandler(handler);
				if (LoadedFunc())
				{
					SelectLoadedView(configuration);
				}
				else if (ItemMissing != null)
				{
					ItemMissing(this, EventArgs.Empty);
				}
			};
			AttachLoadedEventHandler(handler);
			return true;
		}

		private void SelectLoadedView(IDictionary<string, object> configuration)
		{
			base.TrySelectView(configuration);
		}
	}

	/// <summary>
	/// Keeps the last view in a file of the library folder and opens it again.
	/// </summary>
	public static class LastViewStore
	{
		private static string FilePath
		{
			get { return Path.Combine(Ellemex.Framework.MediaLibrary.MediaLibrary.DefaultLibraryFolder, "lastview.xml"); }
		}

		public static void Save(ILastView lastView)
		{
			if (lastView == null)
			{
				return;
			}

			var document = new XElement("LastView", new XAttribute("name", lastView.Name),
				lastView.Configuration.Select(entry => new XElement("Entry",
					new XAttribute("key", entry.Key),
					new XAttribute("type", entry.Value.GetType().FullName),
					Convert.ToString(entry.Value, CultureInfo.InvariantCulture))));
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			document.Save(FilePath);
		}

		/// <summary>
		/// Opens the saved last view, else the default view mode: when there is none, it can't be
		/// opened, or its item turns out to be gone.
		/// </summary>
		public static void Restore(string defaultViewMode)
		{
			var mainView = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
			Action selectDefaultView = () => mainView.TrySelectView(defaultViewMode);
			if (!TryRestore(selectDefaultView))
			{
				selectDefaultView();
			}
		}

		private static bool TryRestore(Action selectDefaultView)
		{
			if (!File.Exists(FilePath))
			{
				return false;
			}

			var document = XElement.Load(FilePath);
			string name = (string)document.Attribute("name");
			var lastView = CompositionHelper.Default.Container.GetExportedValueOrDefault<ILastView>(name);
			if (lastView == null)
			{
				return false;
			}

			var deferred = lastView as DeferredSimpleLastView;
			if (deferred != null)
			{
				deferred.ItemMissing += (sender, e) => selectDefaultView();
			}

			var configuration = document.Elements("Entry").ToDictionary(
				entry => (string)entry.Attribute("key"),
				entry => Convert.ChangeType(entry.Value, Type.GetType((string)entry.Attribute("type")), CultureInfo.InvariantCulture));
			return lastView.TrySelectView(configuration);
		}
	}
}
