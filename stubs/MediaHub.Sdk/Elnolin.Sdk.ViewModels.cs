// Stand-in for the host application's view-model layer (Elnolin.Sdk.ViewModels): the view-model base
// classes, the main view that switches views by their exported view-mode name, library items and the
// contracts between the host's views and a plug-in's view models.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Interfaces;
using File = Ellemex.Framework.MediaLibrary.File;

namespace Elnolin.Sdk.ViewModels
{
	/// <summary>
	/// The kinds of items the host's views show.
	/// </summary>
	public enum MediaKindExtension
	{
		Photo,
		Video,
		Music,
		PhotoBook,
		Calendar,
		Card,
	}

	public enum SelectionSource
	{
		None,
		Browsing,
	}

	public enum MediaItemDisplayMode
	{
		Thumbnail,
	}

	public enum OverwriteDropEffect
	{
		Invalid = 0,
		Add = 1,
	}

	public enum ImageEditMode
	{
		SlideshowImageEdit,
	}

	/// <summary>
	/// Base of the host's view models: property change notification, with [PropertyDependency]
	/// properties reported along with the properties they depend on.
	/// </summary>
	public class ViewModelBase : DependencyObject, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void ReportPropertyChanged(params string[] propertyNames)
		{
			var reported = new HashSet<string>();
			var pending = new Queue<string>(propertyNames);
			while (pending.Count > 0)
			{
				string name = pending.Dequeue();
				if (!reported.Add(name))
				{
					continue;
				}

				var handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(name));
				}

				foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					var dependency = (PropertyDependencyAttribute)Attribute.GetCustomAttribute(property, typeof(PropertyDependencyAttribute));
					if (dependency != null && dependency.PropertyNames.Contains(name))
					{
						pending.Enqueue(property.Name);
					}
				}
			}
		}
	}

	/// <summary>
	/// A view and the view model it showed.
	/// </summary>
	public class MainViewStatus
	{
		public MainViewStatus(MainViewModelBase viewModel)
			: this(viewModel == null ? null : viewModel.ViewMode, viewModel)
		{
		}

		public MainViewStatus(string viewMode, MainViewModelBase viewModel)
		{
			ViewMode = viewMode;
			ViewModel = viewModel;
			ItemContext = viewModel == null ? null : viewModel.ItemContext;
		}

		public string ViewMode { get; private set; }

		public MainViewModelBase ViewModel { get; private set; }

		public object ItemContext { get; private set; }
	}

	/// <summary>
	/// Base of the view models the main view shows. The main view activates the view model of the
	/// selected view mode, hands it its item context and remembers the view it came from.
	/// </summary>
	public abstract class MainViewModelBase : ViewModelBase, IDisposable
	{
		public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(MainViewModelBase));

		private IMainViewModel mainView;
		private object itemContext;
		private string contentViewMode;
		private int thumbnailSize;
		private LibraryAdapter observedLibrary;

		protected MainViewModelBase()
		{
		}

		public abstract string Title { get; }

		public abstract bool IsBrowsingView { get; }

		protected abstract LibraryAdapter LibraryAdapter { get; }

		public IMainViewModel MainView
		{
			get { return mainView ?? (mainView = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>()); }
		}

		/// <summary>
		/// The view mode the view model was activated in.
		/// </summary>
		public string ViewMode { get; private set; }

		public bool IsActive { get; private set; }

		public bool IsLoading
		{
			get { return (bool)GetValue(IsLoadingProperty); }
			set { SetValue(IsLoadingProperty, value); }
		}

		public object ItemContext
		{
			get { return itemContext; }
			set
			{
				if (!Equals(itemContext, value))
				{
					object oldValue = itemContext;
					itemContext = value;
					OnItemContextChanged(oldValue, value);
					ReportPropertyChanged("ItemContext");
				}
			}
		}

		public MainViewStatus PreviousView { get; set; }

		/// <summary>
		/// The view mode shown inside this view; its view model is <see cref="ContentViewModel"/>,
		/// which is this view model while no view mode is shown inside it. While this view is active,
		/// the view model shown inside it is active too.
		/// </summary>
		public string ContentViewMode
		{
			get { return contentViewMode; }
			set
			{
				if (contentViewMode != value)
				{
					var oldContentViewModel = IsActive ? ContentViewModel : null;
					contentViewMode = value;
					var newContentViewModel = IsActive ? ContentViewModel : null;
					if (oldContentViewModel != newContentViewModel)
					{
						DeactivateContentViewModel(oldContentViewModel);
						ActivateContentViewModel(newContentViewModel);
					}

					OnContentViewModeChanged();
					ReportPropertyChanged("ContentViewMode", "ContentViewModel");
				}
			}
		}

		public MainViewModelBase ContentViewModel
		{
			get { return ContentViewMode == null ? this : MainViewModel.FindViewModel(ContentViewMode); }
		}

		public string SearchQuery { get; private set; }

		public int ThumbnailSize
		{
			get { return thumbnailSize; }
			set
			{
				if (thumbnailSize != value)
				{
					thumbnailSize = value;
					OnThumbnailSizeChanged(value);
					ReportPropertyChanged("ThumbnailSize");
				}
			}
		}

		public virtual string BackButtonText
		{
			get { return PreviousView != null && PreviousView.ViewModel != null ? PreviousView.ViewModel.Title : null; }
		}

		public virtual bool CanLeave
		{
			get { return true; }
		}

		public virtual bool HasTaskbarCenterButtonCutout
		{
			get { return false; }
		}

		public virtual bool HasTaskbarMenuButtonCutout
		{
			get { return false; }
		}

		public virtual bool IsBackNavigationSupported
		{
			get { return true; }
		}

		public virtual bool IsKeyboardShortcutSupportLimited
		{
			get { return false; }
		}

		public virtual bool IsSidebarVisible
		{
			get { return false; }
		}

		/// <summary>
		/// Whether the main view may switch from this view to the given one.
		/// </summary>
		public virtual bool CanSwitchInBackground(MainViewModelBase newViewModel)
		{
			return true;
		}

		public void Activate(string viewMode)
		{
			ViewMode = viewMode;
			IsActive = true;
			if (observedLibrary != null)
			{
				observedLibrary.FilesChanged -= Library_FilesChanged;
			}

			observedLibrary = LibraryAdapter;
			if (observedLibrary != null)
			{
				observedLibrary.FilesChanged += Library_FilesChanged;
			}

			OnActivated();
			ActivateContentViewModel(ContentViewModel);
		}

		public void Deactivate()
		{
			DeactivateContentViewModel(ContentViewModel);
			if (observedLibrary != null)
			{
				observedLibrary.FilesChanged -= Library_FilesChanged;
				observedLibrary = null;
			}

			IsActive = false;
			OnDeactivated();
		}

		/// <summary>
		/// Returns to the view this one was entered from.
		/// </summary>
		public virtual void GoBack()
		{
			MainView.GoBack();
		}

		/// <summary>
		/// Stores this view as the one to open when the application starts again.
		/// </summary>
		protected internal void SaveAsLastView()
		{
			var support = this as ILastViewSupport;
			if (support != null)
			{
				LastViewStore.Save(support.LastView);
			}
		}

		/// <summary>
		/// Tells the view model what the host's search box holds.
		/// </summary>
		public void Search(string query)
		{
			SearchQuery = query;
			if (String.IsNullOrEmpty(query))
			{
				OnSearchStopped();
			}
			else
			{
				OnSearchStringChanged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		protected virtual void OnActivated()
		{
		}

		private void ActivateContentViewModel(MainViewModelBase contentViewModel)
		{
			if (contentViewModel != null && contentViewModel != this && !contentViewModel.IsActive)
			{
				contentViewModel.Activate(ContentViewMode);
			}
		}

		private void DeactivateContentViewModel(MainViewModelBase contentViewModel)
		{
			if (contentViewModel != null && contentViewModel != this && contentViewModel.IsActive)
			{
				contentViewModel.Deactivate();
			}
		}

		protected virtual void OnDeactivated()
		{
		}

		protected virtual void OnItemContextChanged(object oldValue, object newValue)
		{
		}

		protected virtual void OnContentViewModeChanged()
		{
		}

		protected virtual void OnThumbnailSizeChanged(int newValue)
		{
		}

		protected virtual void OnSearchStringChanged()
		{
		}

		protected virtual void OnSearchStopped()
		{
		}

		protected virtual void OnFilesChanged(Ellemex.Framework.MediaLibrary.MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
		{
		}

		private void Library_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() => OnFilesChanged((Ellemex.Framework.MediaLibrary.MediaLibrary)sender, e)));
		}
	}

	/// <summary>
	/// Names a view mode whose view model is looked up when it is first shown.
	/// </summary>
	public class ViewModelProxy
	{
		public ViewModelProxy(string viewMode)
		{
			ViewMode = viewMode;
		}

		public string ViewMode { get; private set; }
	}

	/// <summary>
	/// The host's main view.
	/// </summary>
	public interface IMainViewModel
	{
		string ViewMode { get; }

		MainViewModelBase CurrentViewModel { get; }

		MainViewModelBase CurrentContentViewModel { get; }

		ICommand CreateSlideshowCommand { get; }

		ICommand EditImageCommand { get; }

		ICommand OpenFileDialogCommand { get; }

		ICommand PublishCommand { get; }

		ICommand UploadCommand { get; }

		event EventHandler ViewModeChanged;

		bool TrySelectView(string viewMode);

		bool TrySelectView(string viewMode, object itemContext);

		void GoBack();

		void RegisterNonDropTargetViewMode(string viewMode);
	}

	/// <summary>
	/// Metadata of an [ExportViewModel] part.
	/// </summary>
	public interface IViewModeMetadata
	{
		string[] ViewMode { get; }
	}

	/// <summary>
	/// The host's main view: shows one view model at a time, chosen by its exported view-mode name,
	/// and keeps the views it came through for going back.
	/// </summary>
	[Export(typeof(IMainViewModel))]
	public class MainViewModel : IMainViewModel
	{
		private readonly Stack<MainViewStatus> history = new Stack<MainViewStatus>();
		private readonly HashSet<string> nonDropTargetViewModes = new HashSet<string>();

		public event EventHandler ViewModeChanged;

		public string ViewMode { get; private set; }

		public MainViewModelBase CurrentViewModel { get; private set; }

		/// <summary>
		/// The view model shown inside the current view: its content view model, else the current view model.
		/// </summary>
		public MainViewModelBase CurrentContentViewModel
		{
			get { return CurrentViewModel == null ? null : CurrentViewModel.ContentViewModel ?? CurrentViewModel; }
		}

		public ICommand CreateSlideshowCommand
		{
			get { return new HostCommand(parameter => TrySelectView("MainViewMode.Slideshow")); }
		}

		/// <summary>
		/// Opens the host's image editor on the images of the current view.
		/// </summary>
		public ICommand EditImageCommand
		{
			get
			{
				return new HostCommand(parameter =>
				{
					var provider = CurrentViewModel as IEditImageItemsProvider;
					if (provider != null && provider.Items != null)
					{
						TrySelectView("MainViewMode.ImageEdit", provider.Items.OfType<LibraryItemViewModel>().ToList());
					}
				});
			}
		}

		public ICommand OpenFileDialogCommand
		{
			get { return new HostCommand(parameter => TrySelectView("MainViewMode.ImageLibrary")); }
		}

		public ICommand PublishCommand
		{
			get { return new HostCommand(parameter => TrySelectView("MainViewMode.Publish")); }
		}

		public ICommand UploadCommand
		{
			get { return new HostCommand(parameter => TrySelectView("MainViewMode.Upload")); }
		}

		public bool TrySelectView(string viewMode)
		{
			return SelectView(viewMode, false, null, true);
		}

		public bool TrySelectView(string viewMode, object itemContext)
		{
			return SelectView(viewMode, true, itemContext, true);
		}

		/// <summary>
		/// Returns to the current view model's previous view; a previous view the main view remembered
		/// leaves its history.
		/// </summary>
		public void GoBack()
		{
			var status = CurrentViewModel == null ? null : CurrentViewModel.PreviousView;
			if (status == null)
			{
				return;
			}

			bool remembered = history.Count > 0 && history.Peek() == status;
			if (remembered)
			{
				history.Pop();
			}

			if (!SelectView(status.ViewMode, true, status.ItemContext, false) && remembered)
			{
				history.Push(status);
			}
		}

		public void RegisterNonDropTargetViewMode(string viewMode)
		{
			nonDropTargetViewModes.Add(viewMode);
		}

		/// <summary>
		/// Saves the last view of the view shown, when it has one; the main window calls it when it closes.
		/// </summary>
		public void SaveLastView()
		{
			if (CurrentViewModel != null)
			{
				CurrentViewModel.SaveAsLastView();
			}
		}

		/// <summary>
		/// The view model exported for the view mode, or null.
		/// </summary>
		public static MainViewModelBase FindViewModel(string viewMode)
		{
			var export = CompositionHelper.Default.Container.GetExports<MainViewModelBase, IViewModeMetadata>()
				.FirstOrDefault(item => item.Metadata.ViewMode.Contains(viewMode));
			return export == null ? null : export.Value;
		}

		private bool SelectView(string viewMode, bool hasItemContext, object itemContext, bool remember)
		{
			var target = FindViewModel(viewMode);
			if (target == null)
			{
				return false;
			}

			var current = CurrentViewModel;
			if (current != null && current != target && (!current.CanSwitchInBackground(target) || !current.CanLeave))
			{
				return false;
			}

			if (current != null && (current != target || ViewMode != viewMode))
			{
				var status = new MainViewStatus(ViewMode, current);
				if (remember)
				{
					history.Push(status);
				}

				if (current != target)
				{
					SaveLastView();
					current.Deactivate();
				}

				target.PreviousView = remember ? status : (history.Count > 0 ? history.Peek() : null);
			}

			if (hasItemContext)
			{
				target.ItemContext = itemContext;
			}

			CurrentViewModel = target;
			ViewMode = viewMode;
			target.Activate(viewMode);

			var handler = ViewModeChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}

			return true;
		}
	}

	/// <summary>
	/// A host command that always can run.
	/// </summary>
	internal class HostCommand : ICommand
	{
		private readonly Action<object> execute;

		public HostCommand(Action<object> execute)
		{
			this.execute = execute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			execute(parameter);
		}
	}

	/// <summary>
	/// A file of the library as the host's views show it.
	/// </summary>
	public class LibraryItemViewModel : IMediaItem
	{
		public LibraryItemViewModel(File file)
		{
			if (file == null) throw new ArgumentNullException("file");
			File = file;
		}

		public File File { get; private set; }

		public long FileKey
		{
			get { return File.PKFile; }
		}

		public string Guid
		{
			get { return File.Guid; }
		}

		public long FileSize
		{
			get { return File.Size; }
		}

		public DateTime FileModificationTime
		{
			get { return File.ModificationTime; }
		}

		public DateTime ItemCreationTime
		{
			get { return File.CreationTime; }
		}

		public int Width
		{
			get { return File.Width; }
		}

		public int Height
		{
			get { return File.Height; }
		}

		public MediaKind MediaKind
		{
			get { return File.MediaKind; }
		}

		/// <summary>
		/// The name of the folder the file lies in, which the library takes as the event's name.
		/// </summary>
		public string EventName
		{
			get { return File.Folder == null ? null : Path.GetFileName(File.Folder.Path); }
		}

		public Uri Uri
		{
			get { return new Uri(File.FullPath); }
		}

		public bool IsLocalFile
		{
			get { return true; }
		}

		/// <summary>
		/// The cloud service and account a cloud file belongs to; null for the library's own files.
		/// </summary>
		public string CloudServiceName
		{
			get { return null; }
		}

		public string CloudAccountName
		{
			get { return null; }
		}

		/// <summary>
		/// A file is offline when the drive it lies on is not there.
		/// </summary>
		public bool IsFileOffline
		{
			get { return File.Folder != null && File.Folder.Drive != null && !Directory.Exists(File.Folder.Drive.RootPath); }
		}

		public MediaObjectId ObjectId
		{
			get { return new MediaObjectId(File.PKFile, File.FullPath); }
		}
	}

	/// <summary>
	/// Base of the sections of the host's item info panel.
	/// </summary>
	public abstract class ItemInfoInspector
	{
		private readonly System.Collections.ObjectModel.ObservableCollection<object> itemsInfo = new System.Collections.ObjectModel.ObservableCollection<object>();

		public System.Collections.ObjectModel.ObservableCollection<object> ItemsInfo
		{
			get { return itemsInfo; }
		}

		/// <summary>
		/// Fills ItemsInfo for the items; false when the section has nothing to show for them.
		/// </summary>
		public abstract bool Inspect(IEnumerable items);

		protected static void AddItemInfo(ICollection<object> itemsInfo)
		{
			itemsInfo.Add(new ItemInfo(null, null));
		}

		protected static void AddItemInfo(ICollection<object> itemsInfo, string text)
		{
			itemsInfo.Add(new ItemInfo(text, null));
		}

		protected static void AddItemInfo(ICollection<object> itemsInfo, string name, string value)
		{
			itemsInfo.Add(new ItemInfo(name, value));
		}
	}

	/// <summary>
	/// A line of the item info panel; a line without name and value separates groups.
	/// </summary>
	public class ItemInfo
	{
		public ItemInfo(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public string Value { get; private set; }
	}

	/// <summary>
	/// The host's tile that creates a new project of a kind.
	/// </summary>
	public class CreateNewProjectViewModel : IGroupableItem
	{
		private readonly IGroupableItem groupableItem;

		public CreateNewProjectViewModel(MediaKindExtension mediaKind, IGroupableItem groupableItem, ICommand createNewCommand)
		{
			Kind = mediaKind;
			this.groupableItem = groupableItem;
			Command = createNewCommand;
		}

		public MediaKindExtension Kind { get; private set; }

		public ICommand Command { get; private set; }

		public object GroupNameFromItem(int level, CultureInfo culture)
		{
			return groupableItem == null ? null : groupableItem.GroupNameFromItem(level, culture);
		}

		public string ImageSourceFromItem(int level, CultureInfo culture)
		{
			return groupableItem == null ? null : groupableItem.ImageSourceFromItem(level, culture);
		}

		public override bool Equals(object obj)
		{
			var other = obj as CreateNewProjectViewModel;
			return other != null && other.Kind == Kind && Equals(other.Command, Command);
		}

		public override int GetHashCode()
		{
			return Kind.GetHashCode();
		}
	}

	/// <summary>
	/// A view model whose selection the host's commands work on.
	/// </summary>
	public interface ISelectionProvider
	{
		IEnumerable SelectedItems { get; }

		bool IsSingleSelection { get; }

		bool IsEmptySelection { get; }

		SelectionSource SelectionSource { get; }

		IEnumerable Items { get; }

		GroupDescription Description { get; }

		SortDescription? SortDescription { get; }

		event EventHandler SelectionChanged;
	}

	public static class SelectionProviderExtensions
	{
		public static IEnumerable GetSelectedItems(this ISelectionProvider provider)
		{
			return provider == null || provider.SelectedItems == null ? Enumerable.Empty<object>() : provider.SelectedItems;
		}
	}

	public interface ISearchViewModel
	{
	}

	public interface ISearchResultViewModel
	{
	}

	public interface IProjectBrowsingViewModel
	{
		ICollectionView FilteringModes { get; }

		void DefaultAction();

		void Delete();
	}

	public interface IDropTarget
	{
		int CanDrop(DragEventArgs e, int insertionIndex);

		void Drop(DragEventArgs e, int insertionIndex, object targetItem);
	}

	public interface ICheckableDropTarget
	{
		int GetAcceptedItemsCount(IDataObject data);
	}

	public interface IEditImageItemsProvider
	{
		IEnumerable Items { get; }

		ImageEditMode ImageEditMode { get; }

		GroupDescription EffectiveGroupDescription { get; }
	}

	public interface IProgressInfo
	{
		string Description { get; }

		string ProgressInfo { get; }

		string ProgressDetails { get; }

		string ProgressBubble { get; }

		int TotalProgress { get; }

		bool IsIndeterminate { get; }

		bool IsCancelButtonHidden { get; }

		bool IsSuccessfullyDone { get; }

		bool HasTotalRemainTime { get; }

		TimeSpan TotalRemainTime { get; }

		ICommand CancelCommand { get; }

		ICommand GoBackCommand { get; }

		string ToolTip { get; }
	}

	public class PhotobookPurchasedEventArgs : EventArgs
	{
		public PhotobookPurchasedEventArgs(IEnumerable<string> referenceIds)
		{
			ReferenceIds = referenceIds;
		}

		public IEnumerable<string> ReferenceIds { get; private set; }
	}

	/// <summary>
	/// The host's store.
	/// </summary>
	public interface IAppStore
	{
		event EventHandler<PhotobookPurchasedEventArgs> PhotobookPurchased;

		event EventHandler PhotobookCountryMismatch;

		void Load(Ellemex.License.WebLinkId topicId, int appPageId, string queryString);
	}

	/// <summary>
	/// An entry of the host's sidebar; clicking it shows its view mode with its item context.
	/// </summary>
	public class SidebarItem : ViewModelBase
	{
		public static readonly DependencyProperty SidebarTitleProperty = DependencyProperty.Register("SidebarTitle", typeof(string), typeof(SidebarItem));

		private IMainViewModel mainView;

		public SidebarItem(string iconPath, string viewMode, object itemContext)
		{
			IconPath = iconPath;
			ViewMode = viewMode;
			ItemContext = itemContext;
		}

		public SidebarItem(string iconPath, ViewModelProxy viewModelProxy)
			: this(iconPath, viewModelProxy == null ? null : viewModelProxy.ViewMode, null)
		{
		}

		public string IconPath { get; private set; }

		public string ViewMode { get; private set; }

		public object ItemContext { get; private set; }

		public string SidebarTitle
		{
			get { return (string)GetValue(SidebarTitleProperty); }
			set { SetValue(SidebarTitleProperty, value); }
		}

		public System.Windows.Controls.ContextMenu ContextMenu { get; set; }

		public SidebarCategory Parent { get; internal set; }

		public IMainViewModel MainView
		{
			get { return mainView ?? (mainView = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>()); }
		}

		public virtual string AutomationId
		{
			get { return SidebarTitle; }
		}

		public virtual bool IsMainEntry
		{
			get { return false; }
		}

		public virtual void OnClick()
		{
			if (ItemContext == null)
			{
				MainView.TrySelectView(ViewMode);
			}
			else
			{
				MainView.TrySelectView(ViewMode, ItemContext);
			}
		}

		/// <summary>
		/// Runs when the user deletes the entry from the sidebar.
		/// </summary>
		public virtual void DeleteAction()
		{
		}
	}

	/// <summary>
	/// A heading of the sidebar with its entries.
	/// </summary>
	public class SidebarCategory : SidebarItem
	{
		private readonly System.Collections.ObjectModel.ObservableCollection<SidebarItem> items = new System.Collections.ObjectModel.ObservableCollection<SidebarItem>();

		public SidebarCategory(string categoryId, string title)
			: base(null, (string)null, null)
		{
			Id = categoryId;
			SidebarTitle = title;
			items.CollectionChanged += (sender, e) =>
			{
				foreach (var item in items)
				{
					item.Parent = this;
				}
			};
		}

		public string Id { get; private set; }

		public IList Items
		{
			get { return items; }
		}
	}

	public interface ISidebarItemMetadata
	{
		string ParentId { get; }

		int Priority { get; }
	}

	public interface ISidebarItemsProviderMetadata
	{
		string CategoryId { get; }
	}

	/// <summary>
	/// Builds the host's sidebar from the exported sidebar items and item providers.
	/// </summary>
	public static class SidebarComposer
	{
		/// <summary>
		/// The entries under the root id, each category filled with its exported entries (by
		/// priority) and then with the entries of its providers, which it follows.
		/// </summary>
		public static IList<SidebarItem> Compose(System.ComponentModel.Composition.Hosting.CompositionContainer container, string rootId)
		{
			var exports = container.GetExports<SidebarItem, ISidebarItemMetadata>().OrderBy(export => export.Metadata.Priority).ToList();
			var items = exports.Select(export => new { export.Metadata.ParentId, Item = export.Value }).ToList();
			foreach (var category in items.Select(item => item.Item).OfType<SidebarCategory>())
			{
				var fixedItems = items.Where(item => item.ParentId == category.Id).Select(item => item.Item).ToList();
				var providers = container.GetExports<IItemsProvider, ISidebarItemsProviderMetadata>()
					.Where(export => export.Metadata.CategoryId == category.Id)
					.Select(export => export.Value.Items)
					.ToList();
				var target = category;
				Action fill = () =>
				{
					target.Items.Clear();
					foreach (var item in fixedItems.Concat(providers.SelectMany(list => list.OfType<SidebarItem>())))
					{
						target.Items.Add(item);
					}
				};
				foreach (var provider in providers.OfType<System.Collections.Specialized.INotifyCollectionChanged>())
				{
					provider.CollectionChanged += (sender, e) => fill();
				}

				fill();
			}

			return items.Where(item => item.ParentId == rootId).Select(item => item.Item).ToList();
		}
	}
}
