// Stand-in for view models of the host application that the plug-in works with: the image library
// (whose selected photos new projects start from), the image editor, and the store, which stays
// unpaid: it reports a purchase only when a test's own call asks it to (no test does now), and
// never a country mismatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Sdk.ViewModels
{
	/// <summary>
	/// The host's image library: the library's photos, of which the user selects some.
	/// </summary>
	[Export("MainViewMode.ImageVideoLibrary", typeof(ViewModelBase))]
	[ExportViewModel("MainViewMode.ImageLibrary")]
	public class ImageLibraryViewModel : MainViewModelBase, ISelectionProvider
	{
		private IList<LibraryItemViewModel> items = new List<LibraryItemViewModel>();
		private IList selectedItems = new object[0];

		public event EventHandler SelectionChanged;

		public override string Title
		{
			get { return "IDS_IMAGE_LIBRARY"; }
		}

		public override bool IsBrowsingView
		{
			get { return true; }
		}

		public override bool IsSidebarVisible
		{
			get { return true; }
		}

		protected override LibraryAdapter LibraryAdapter
		{
			get { return MediaLibraries.LocalLibrary; }
		}

		public IEnumerable Items
		{
			get { return items; }
		}

		public IEnumerable SelectedItems
		{
			get { return selectedItems; }
		}

		public bool IsSingleSelection
		{
			get { return selectedItems.Count == 1; }
		}

		public bool IsEmptySelection
		{
			get { return selectedItems.Count == 0; }
		}

		public SelectionSource SelectionSource
		{
			get { return SelectionSource.Browsing; }
		}

		public GroupDescription Description
		{
			get { return null; }
		}

		public SortDescription? SortDescription
		{
			get { return null; }
		}

		/// <summary>
		/// The items the user selected in the host's view.
		/// </summary>
		public void SetSelectedItems(IList selection)
		{
			selectedItems = selection ?? new object[0];
			ReportPropertyChanged("SelectedItems", "IsSingleSelection", "IsEmptySelection");
			var handler = SelectionChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			items = LibraryAdapter.Invoke(library => library.Entities.File.Where(file => file.MediaKind == MediaKind.Image).AsEnumerable()
				.Select(file =>
				{
					file.Folder = library.Entities.Folder.First(folder => folder.PKFolder == file.FKFolder);
					return new LibraryItemViewModel(file);
				})
				.ToList());
			ReportPropertyChanged("Items");
		}
	}

	/// <summary>
	/// The host's image editor, opened on library items: it turns each image a quarter to the right,
	/// saves it in place, updates the files' rows, reports the files as changed and goes back to
	/// the view it came from.
	/// </summary>
	[ExportViewModel("MainViewMode.ImageEdit")]
	public class ImageEditorViewModel : MainViewModelBase
	{
		public override string Title
		{
			get { return "IDS_IMAGE_EDITOR"; }
		}

		public override bool IsBrowsingView
		{
			get { return false; }
		}

		protected override LibraryAdapter LibraryAdapter
		{
			get { return MediaLibraries.LocalLibrary; }
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			var items = (ItemContext as IEnumerable<LibraryItemViewModel> ?? Enumerable.Empty<LibraryItemViewModel>()).ToList();
			foreach (var item in items)
			{
				string path = item.Uri.LocalPath;
				using (var image = Image.FromStream(new MemoryStream(System.IO.File.ReadAllBytes(path))))
				{
					image.RotateFlip(RotateFlipType.Rotate90FlipNone);
					image.Save(path, image.RawFormat);
					var info = new FileInfo(path);
					var file = item.File;
					int width = image.Width, height = image.Height;
					LibraryAdapter.Invoke(library =>
					{
						file.Size = info.Length;
						file.ModificationTime = info.LastWriteTime;
						file.Width = width;
						file.Height = height;
					});
				}
			}

			LibraryAdapter.Invoke(library => library.Save());

			LibraryAdapter.ReportFilesChanged(items.Select(item => item.File).ToList(), null);
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(GoBack));
		}
	}

	/// <summary>
	/// The host's store view. No payment is made here, so nothing is ever purchased by itself.
	/// </summary>
	[Export(typeof(IAppStore))]
	[ExportViewModel("MainViewMode.AppStore")]
	public class AppStoreViewModel : MainViewModelBase, IAppStore
	{
		public event EventHandler<PhotobookPurchasedEventArgs> PhotobookPurchased;

		public event EventHandler PhotobookCountryMismatch
		{
			add { }
			remove { }
		}

		public override string Title
		{
			get { return "IDS_APPSTORE"; }
		}

		public override bool IsBrowsingView
		{
			get { return false; }
		}

		protected override LibraryAdapter LibraryAdapter
		{
			get { return null; }
		}

		/// <summary>
		/// The store page last asked for.
		/// </summary>
		public WebLinkId TopicId { get; private set; }

		public int AppPageId { get; private set; }

		public string QueryString { get; private set; }

		public void Load(WebLinkId topicId, int appPageId, string queryString)
		{
			TopicId = topicId;
			AppPageId = appPageId;
			QueryString = queryString;
			ReportPropertyChanged("TopicId", "AppPageId", "QueryString");
		}

		/// <summary>
		/// Reports a purchase of the orders; for a test's own call only.
		/// </summary>
		public void ReportPurchase(params string[] referenceIds)
		{
			var handler = PhotobookPurchased;
			if (handler != null)
			{
				handler(this, new PhotobookPurchasedEventArgs(referenceIds));
			}
		}
	}
}
