/*
 * Lists the saved photobook, calendar and greeting-card projects from the local media library and
 * exposes commands to create, open, play, order, rename and delete them. The constructor schedules
 * a background load that queries the library. The results are then passed back to the dispatcher,
 * which records per-product counts in the shared settings, inserts each project into the
 * name-sorted Items collection and raises ItemsLoaded. Selection from the view arrives through
 * SetSelectedItems and is kept as a private list. The command getters and the IItemsViewModel
 * members act on that list, and most of them need exactly one selected project. Creation reads the
 * selected images from the current content view model, shows the creation dialog, and then
 * switches the main view to the creation or product-selection screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Properties;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [Export]
    [Export(typeof(IPhotobook))]
    [ExportProjectItemsProvider(
        2d,
        new[] { MediaKindExtension.Calendar, MediaKindExtension.Card, MediaKindExtension.PhotoBook })]
    public class PhotobookBrowsingViewModel : MainViewModelBase, IItemsViewModel, IPhotobook, ICreateNewProjectProvider, ILoadItemsAsync
    {
        // Starts with an empty handler so it can be raised without a null check once loading
        // finishes.
        public event EventHandler ItemsLoaded = (sender, e) => { };

        // Zero-length selection used whenever no selection is set, so selectedItems is never null
        // and Count checks such as the one in DeleteCommand work from the start.
        private static readonly PhotobookViewModel[] EmptyCollection = new PhotobookViewModel[0];
        private readonly ObservableCollection<PhotobookViewModel> photoBooks = new ObservableCollection<PhotobookViewModel>();
        // Holds only PhotobookViewModel instances: SetSelectedItems filters and copies whatever
        // the view passes in.
        private IList selectedItems = EmptyCollection;
  

        // Marks the model as loading right away and defers the library query to background
        // dispatcher priority, so construction returns before any project is read.
        private PhotobookBrowsingViewModel()
        {
            IsLoading = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(BeginLoadPhotobooks));
        }

        public static PhotobookBrowsingViewModel Instance
        {
            // Resolves the single exported instance from the composition container, which lets the
            // static commands below reach the same model the views use.
            get { return CompositionHelper.Default.Container.GetExportedValue<PhotobookBrowsingViewModel>(); }
        }

        public override string Title
        {
            get { return Strings.IDS_PHOTOBOOKPLUGIN_BROWSING_VIEW_TITLE; }
        }

        protected override LibraryAdapter LibraryAdapter
        {
            // BeginLoadPhotobooks reads projects through this adapter, so the list always comes
            // from the local library.
            get { return MediaLibraries.LocalLibrary; }
        }

        public ObservableCollection<PhotobookViewModel> Items
        {
            get { return photoBooks; }
        }

        public IEnumerable<PhotobookViewModel> Calendars
        {
            // Filtered views over Items that are re-evaluated on every enumeration, so they
            // reflect later additions, renames and deletions without any extra bookkeeping.
            get { return Items.Where(item => item.Product == Photoproduct.Calendar); }
        }

        public IEnumerable<PhotobookViewModel> Cards
        {
            get { return Items.Where(item => item.Product == Photoproduct.GreetingCard); }
        }

        public IEnumerable<PhotobookViewModel> Photobooks
        {
            get { return Items.Where(item => item.Product == Photoproduct.Photobook); }
        }

        public IEnumerable SelectedItems
        {
            get { return selectedItems; }
        }

        public override bool IsBackNavigationSupported
        {
            get { return false; }
        }

        public override bool IsSidebarVisible
        {
            get { return true; }
        }

        public override bool IsBrowsingView
        {
            get { return false; }
        }

        // Set to true only after the loaded projects have been inserted, right before ItemsLoaded
        // is raised.
        public bool AreItemsLoaded { get; private set; }

        private void BeginLoadPhotobooks()
        {
            // The query runs inside the adapter's callback with its mediaLibrary. Everything that
            // touches Items, the settings or the event is posted back through
            // Dispatcher.BeginInvoke.
            LibraryAdapter.BeginInvoke(DispatcherPriority.Background, mediaLibrary =>
            {
                Trace.TraceInformation("PhotobookBrowsingViewModel.BeginLoadPhotobooks (start)");
                // The Kind filter is applied before AsEnumerable, so only it goes to the library's
                // query. Building view models and the product/key ordering happen in memory.
                // AddPhotobook later re-sorts by name, so this ordering only decides which of two
                // equally named projects comes first.
                var photobooks = (from slideshow in mediaLibrary.Entities.Slideshow.Where(slideshow => slideshow.Kind == PhotobookViewModel.SlideshowKindPhotobook).AsEnumerable()
                                  select new PhotobookViewModel(slideshow, slideshow.GetTwoLetterISORegionName(), slideshow.GetProduct()) into photobook
                                  orderby photobook.Product, photobook.SlideshowKey descending
                                  select photobook).ToList();

                // Posted asynchronously, so the finished trace below can be written before this
                // block has run on the dispatcher.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // The three counts are taken from the freshly queried list, not from Items,
                    // and are stored in the shared settings before any item becomes visible.
                    CommonSettings.Instance.PhotobookCount = photobooks.Count(photobook => photobook.Product == Photoproduct.Photobook);
                    CommonSettings.Instance.CalendarCount = photobooks.Count(photobook => photobook.Product == Photoproduct.Calendar);
                    CommonSettings.Instance.GreetingCardCount = photobooks.Count(photobook => photobook.Product == Photoproduct.GreetingCard);
                    foreach (var item in photobooks)
                    {
                        AddPhotobook(item);
                    }
                    IsLoading = false;
                    AreItemsLoaded = true;
                    ItemsLoaded(this, EventArgs.Empty);
                }));

                Trace.TraceInformation("PhotobookBrowsingViewModel.BeginLoadPhotobooks (finsihed)");
            });
        }

        // Treats two library items as equal when their FileKey matches, so GetSelectedPictures
        // drops a picture that is selected twice, even through different view-model objects.
        private class LibraryItemViewModelEqualityComparer : EqualityComparer<LibraryItemViewModel>
        {
            #region Public Methods

            public override bool Equals(LibraryItemViewModel x, LibraryItemViewModel y)
            {
                // Two nulls are equal, and null against non-null is not. GetHashCode, by contrast,
                // rejects null outright.
                if (x == null)
                    return y == null;

                if (y == null)
                    return false;

                return x.FileKey == y.FileKey;
            }

            public override int GetHashCode(LibraryItemViewModel obj)
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");

                return obj.FileKey.GetHashCode();
            }

            #endregion Public Methods
        }

        // Refuses a name that any existing project already has, using exact ordinal equality, and
        // returns null in that case. Otherwise the new project is inserted in name order and
        // returned.
        internal PhotobookViewModel CreateNewPhotobook(string name, IEnumerable<LibraryItemViewModel> pictures, ExtendedRegionInfo region, Photoproduct product, PhotoproductWorkflowType workflowType)
        {
            if (photoBooks.All(model => model.Name != name))
            {
                PhotobookViewModel newPhotobook = new PhotobookViewModel(name, pictures, region.TwoLetterIsoRegionName, product, workflowType);
                AddPhotobook(newPhotobook);
                return newPhotobook;
            }
            return null;
        }

        internal void SetSelectedItems(IEnumerable value)
        {
            if (value != null)
            {
                // Copies the items into a new list and keeps only PhotobookViewModel entries, so
                // later changes to the view's collection do not affect the stored selection.
                selectedItems = value .OfType<PhotobookViewModel>().ToList();
            }
            else
            {
                selectedItems = EmptyCollection;
            }
        }

        // Returns the project only when the list holds exactly one element and that element is a
        // PhotobookViewModel. Null, empty, multiple or foreign items all give null, which the Can*
        // members turn into false.
        private static PhotobookViewModel GetSingleSelection(IList items)
        {
            if (items == null)
                return null;

            if (items.Count != 1)
                return null;

            return items[0] as PhotobookViewModel;
        }

        public bool CreatePhotoproduct(Photoproduct product)
        {
            return CreatePhotoproduct(product, PhotoproductWorkflowType.Default, null);
        }

        public bool CreatePhotoproduct(Photoproduct product, PhotoproductWorkflowType workflowType)
        {
            return CreatePhotoproduct(product, workflowType, null);
        }

        // Returns true only when a project was created and the creation view was opened. A missing
        // connection, a cancelled dialog or a duplicate name all return false.
        public bool CreatePhotoproduct(Photoproduct product, PhotoproductWorkflowType workflowType, PhotoproductSelection photoproductSelection)
        {
            WaitCursor.Start();
            if (MessageBoxHelper.EnsureInternetConnection() == false) return false;
            // Pictures are taken from the current content view's selection before any dialog is
            // shown, so they reflect what the user had selected when the command started.
            LibraryItemViewModel[] pictures = GetSelectedPictures().ToArray();
            // The instant workflow is kept only for a photobook with at least one selected image.
            // For example, an Instant request for a Calendar, or for a photobook with no images,
            // falls back to Default.
            if (workflowType == PhotoproductWorkflowType.Instant && (product != Photoproduct.Photobook || !pictures.Any()))
            {
                workflowType = PhotoproductWorkflowType.Default;
            }
            PhotobookCreationInfo photobookCreationInfo = PhotobookCreationHelpers.ShowPhotobookCreationDialog(pictures, product, workflowType);
            if (photobookCreationInfo != null)
            {
                // The connection is checked a second time because the creation dialog may stay
                // open for a long time after the first check.
                if (MessageBoxHelper.EnsureInternetConnection())
                {
                    PhotobookViewModel photobook = CreateNewPhotobook(photobookCreationInfo.Name, pictures, photobookCreationInfo.Region, photobookCreationInfo.Photoproduct, workflowType);
                    if (photobook != null)
                    {
                        // The selection passed in by the caller is attached only after the project
                        // exists. The two shorter overloads pass null.
                        photobook.PhotoproductSelection = photoproductSelection;
                        MainView.TrySelectView("Photobook.Creation", photobook);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///  Opens the product catalog and selects #photoproduct
        /// </summary>
        /// <param name="photoproduct">the product to select</param>
        public bool OpenProductSelection(Photoproduct photoproduct)
        {
            // Pictures must be read before switching views, because GetSelectedPictures looks at
            // MainView.CurrentContentViewModel, and that changes once the browsing view is
            // selected.
            IEnumerable<LibraryItemViewModel> pictures = GetSelectedPictures();
            PhotobookProductSelectionItemContext productSelectionItemContext = new PhotobookProductSelectionItemContext { Pictures = pictures, Photoproduct = photoproduct };
            if (MainView.TrySelectView("Photobook.Browsing") == false)
                return false;
            // The mode and item context are set on the content view that was just selected. If the
            // switch fails, nothing is changed and false is returned.
            MainView.CurrentContentViewModel.ContentViewMode = "Photobook.ProductSelection";
            MainView.CurrentContentViewModel.ContentViewModel.ItemContext = productSelectionItemContext;
            return true;
        }

        private IEnumerable<LibraryItemViewModel> GetSelectedPictures()
        {
            IEnumerable<LibraryItemViewModel> pictures = null;

            var selectionProvider = MainView.CurrentContentViewModel as ISelectionProvider;
            if (selectionProvider != null)
            {
                pictures = selectionProvider.SelectedItems.OfType<LibraryItemViewModel>();
            }
            // Only possible when the current content view is not a selection provider. In that
            // case an empty sequence is returned, never null.
            if (pictures == null) return Enumerable.Empty<LibraryItemViewModel>();

            // Keeps images only, removes duplicates by FileKey and orders by creation time.
            // ToArray fixes the result so repeated enumeration does not re-read the live
            // selection.
            return pictures.Where(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image)
                .Distinct(new LibraryItemViewModelEqualityComparer())
                .OrderBy(item => item.ItemCreationTime)
                .ToArray();
        }

        // Inserts after every leading item whose name compares less than or equal to the new name,
        // ignoring case. For example, with alpha, Beta, delta, adding Charlie counts alpha and
        // Beta and inserts at index 2. An equal name goes after the existing ones.
        private void AddPhotobook(PhotobookViewModel photobook)
        {
            //sorting collection by name
            int index = photoBooks.TakeWhile(item => string.Compare(item.Name, photobook.Name, StringComparison.OrdinalIgnoreCase) <= 0).Count();
            photoBooks.Insert(index, photobook);
        }

        // Repositions a renamed project, where value is its new name, and then opens its details
        // view. Names here are compared with the current culture and case, while AddPhotobook
        // compares ordinally and ignores case.
        public void PhotobookPropertyChanged(string propertyName, string value)
        {

            if (string.Compare(propertyName, "Name", StringComparison.CurrentCulture) == 0)
            {
                // oldPos is the first item whose name equals the new name, and newPos is the first
                // item whose name sorts after it. If the item already sits right before newPos, or
                // is last with nothing after it, the order is already correct and nothing happens.
                var oldPos = photoBooks.FindIndex(item => string.Compare(item.Name, value, StringComparison.CurrentCulture) == 0);
                var newPos = photoBooks.FindIndex(item => string.Compare(item.Name, value, StringComparison.CurrentCulture) > 0);
                if (newPos == (oldPos + 1) ||
                    (newPos < 0 && oldPos == (photoBooks.Count() - 1)))
                    return;

                // Removing the item first means the insertion index below is computed without it.
                // For example, in A, E, D the renamed E is removed to leave A, D. No name sorts
                // after E, so E is appended, giving A, D, E.
                PhotobookViewModel model = photoBooks.FirstOrDefault(item => string.Compare(item.Name, value, StringComparison.CurrentCulture) == 0);
                if (model != null)
                {
                    photoBooks.Remove(model);
                }
                newPos = photoBooks.FindIndex(item => string.Compare(item.Name, value, StringComparison.CurrentCulture) > 0);
                if (model != null && newPos >= 0)
                {
                    // When no item matches the new name, model is null, so the list is left
                    // unchanged and no view is selected.
                    photoBooks.Insert(newPos, model);
                }
                else if (model != null && newPos < 0)
                {
                    photoBooks.Insert(photoBooks.Count(), model);
                }

                if (model != null)
                {
                    MainView.TrySelectView("Photobook.Details", model);
                }
            }
        }

        #region Commands

        public ICommand PlayCommand
        {
            get
            {
                // Each access creates a new command. The callbacks read the selectedItems field
                // when they run, so they always act on the current selection rather than on the
                // one present when the command was fetched.
                return new GenericCommand
                {
                    CanExecuteCallback = e => ((IItemsViewModel)this).CanPlay(selectedItems),
                    ExecuteCallback = e => ((IItemsViewModel)this).Play(selectedItems)
                };
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => ((IItemsViewModel)this).CanEdit(selectedItems),
                    ExecuteCallback = e => ((IItemsViewModel)this).Edit(selectedItems)
                };
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => selectedItems.Count > 0,
                    ExecuteCallback = e => DeleteItems(selectedItems)
                };
            }
        }

        // Asks for confirmation and then deletes every item in the list. The dialog text names the
        // project for a single selection, or gives the count for several.
        public void DeleteItems(IList items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Count == 0)
                return;

            string title;
            string format;
            PhotobookViewModel selection = GetSingleSelection(items);
            if (selection != null)  //single selection
            {
                // The product decides which title and question are used. Any product value not
                // listed falls back to the generic wording used for multiple selections.
                switch (selection.Product)
                {
                    case Photoproduct.Photobook:
                        title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK;
                        format = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK;
                        break;
                    case Photoproduct.Calendar:
                        title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR;
                        format = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CALENDAR;
                        break;
                    case Photoproduct.GreetingCard:
                        title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CARD;
                        format = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CARD;
                        break;
                    default:   //all product types
                        title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS;
                        format = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT;
                        break;
                }
            }
            else //The PhotobookBrowsingView items have mixed kinds, but there is only the next button in context.menu
            {
                title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS;
                format = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT;
            }

            if (selection != null) //single selection
            {
                // The single-selection format receives the project name, and the multi-selection
                // format receives the item count as text, so each resource string expects one
                // placeholder of that kind.
                format = string.Format(CultureInfo.CurrentCulture, format, selection.Name);
            }
            else //multiply selection
            {
                format = string.Format(CultureInfo.CurrentCulture, format, items.Count.ToString(CultureInfo.CurrentCulture));
            }

            if (UXMessageBox.Show(format, title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                foreach (PhotobookViewModel item in items.Cast<PhotobookViewModel>())
                {
                    // The project is taken out of the visible collection before its data is
                    // deleted.
                    photoBooks.Remove(item); //UI
                    item.Delete();           //data
                }

                // Once the last project is gone, product selection is enabled and saved in the
                // settings, and the current content view switches to the product-selection mode.
                if (photoBooks.Count == 0)
                {
                    Settings.Default.ShowProductSelection = true;
                    Settings.Default.Save();
                    MainView.CurrentContentViewModel.ContentViewMode = "Photobook.ProductSelection";
                }

            }
        }

        public ICommand RenameCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => ((IItemsViewModel)this).CanRename(selectedItems),
                    ExecuteCallback = e => ((IItemsViewModel)this).Rename(selectedItems)
                };
            }
        }

        public ICommand OrderCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e => ((IItemsViewModel)this).CanOrder(selectedItems),
                    ExecuteCallback = e => ((IItemsViewModel)this).Order(selectedItems)
                };
            }
        }

        public static ICommand OpenProductSelectionCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = parameter => Instance.OpenProductSelection((Photoproduct)parameter)
                };
            }
        }

        public static ICommand CreateInstantPhotobookCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = obj => Instance.CreatePhotoproduct(Photoproduct.Photobook, PhotoproductWorkflowType.Instant)
                };
            }

        }

        [ExportCommandCreator("CreatePhotoproductPhotobookCommand"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "selectionProvider", Justification = "ExportCommand needs selectionProvider")]
        public ICommand CreatePhotoproductPhotobookCommand(ISelectionProvider selectionProvider)
        {
            // Opening the product selection is posted to the dispatcher, so it runs after the
            // command's callback has returned rather than inside it.
            return new GenericCommand { ExecuteCallback = obj => Dispatcher.BeginInvoke(new Action(() => OpenProductSelection(Photoproduct.Photobook))) };
        }

        [ExportCommandCreator("CreatePhotoproductCalendarCommand"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "selectionProvider", Justification = "ExportCommand needs selectionProvider")]
        public ICommand CreatePhotoproductCalendarCommand(ISelectionProvider selectionProvider)
        {
            return new GenericCommand { ExecuteCallback = obj => Dispatcher.BeginInvoke(new Action(() => OpenProductSelection(Photoproduct.Calendar))) };
        }

        [ExportCommandCreator("CreatePhotoproductCardCommand"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "selectionProvider", Justification = "ExportCommand needs selectionProvider")]
        public ICommand CreatePhotoproductCardCommand(ISelectionProvider selectionProvider)
        {
            return new GenericCommand { ExecuteCallback = obj => Dispatcher.BeginInvoke(new Action(() => OpenProductSelection(Photoproduct.GreetingCard))) };
        }

        public static ICommand OpenProductSelectionByMediaKindExtensionCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = parameter =>
                    {
                        // Maps each of the three media kinds to its product. Any other kind does
                        // nothing.
                        switch ((MediaKindExtension)parameter)
                        {
                            case MediaKindExtension.PhotoBook:
                                Instance.OpenProductSelection(Photoproduct.Photobook);
                                break;
                            case MediaKindExtension.Calendar:
                                Instance.OpenProductSelection(Photoproduct.Calendar);
                                break;
                            case MediaKindExtension.Card:
                                Instance.OpenProductSelection(Photoproduct.GreetingCard);
                                break;
                        }
                    }
                };
            }
        }

        #endregion Commands

        #region Events

        public event EventHandler<DragEventArgs> ImportFromDeviceStarting;

        // Copies the delegate first so a handler removed between the check and the call cannot
        // leave a null to invoke.
        public void OnImportFromDeviceStarting(DragEventArgs e)
        {
            var handler = ImportFromDeviceStarting;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion Events

        #region IItemsViewModel Members
        IList IItemsViewModel.Items
        {
            // The same collection as Items, exposed untyped for the interface.
            get { return photoBooks; }
        }

        Type IItemsViewModel.ItemType
        {
            get { return typeof(PhotobookViewModel); }
        }

        void IItemsViewModel.Delete(IList items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            // Filters to projects and snapshots them into an array before removing any, so the
            // caller may even pass the Items collection itself. Unlike DeleteItems, no
            // confirmation is asked.
            PhotobookViewModel[] list = items.OfType<PhotobookViewModel>().ToArray();
            foreach (PhotobookViewModel item in list)
            {
                photoBooks.Remove(item);
                item.Delete();
            }
            if (photoBooks.Count == 0)
            {
                Settings.Default.ShowProductSelection = true;
                Settings.Default.Save();
                MainView.CurrentContentViewModel.ContentViewMode = "Photobook.ProductSelection";
            }
        }

        // The default action is the same as Edit, so it only does something for a single selected
        // project.
        void IItemsViewModel.DefaultAction(IList items)
        {
            ((IItemsViewModel)this).Edit(items);
        }

        bool IItemsViewModel.CanEdit(IList items)
        {
            return GetSingleSelection(items) != null;
        }

        void IItemsViewModel.Edit(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return;
            viewModel.Edit();
        }

        bool IItemsViewModel.CanPlay(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return false;
            // Whether a project can play is decided by the shared playback model, not by this
            // class.
            return PhotobookPlaybackViewModel.Instance.CanPlay(viewModel);
        }

        void IItemsViewModel.Play(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return;
            PhotobookPlaybackViewModel.Instance.Play(viewModel);
        }

        bool IItemsViewModel.CanOrder(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return false;
            return viewModel.CanOrder();
        }

        void IItemsViewModel.Order(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return;
            viewModel.Order();
        }

        // Save-as and share are always reported as unavailable for these projects.
        bool IItemsViewModel.CanSaveAs(IList items)
        {
            return false;
        }

        void IItemsViewModel.SaveAs(IList items)
        {
        }

        bool IItemsViewModel.CanShare(IList items)
        {
            return false;
        }

        void IItemsViewModel.Share(IList items)
        {
        }

        bool IItemsViewModel.CanRename(IList items)
        {
            return GetSingleSelection(items) != null;
        }

        void IItemsViewModel.Rename(IList items)
        {
            PhotobookViewModel viewModel = GetSingleSelection(items);
            if (viewModel == null)
                return;
            // Renaming only sets the item's IsEditing flag. The new name comes back later through
            // PhotobookPropertyChanged.
            viewModel.IsEditing = true;
        }

        void IItemsViewModel.SetSelectedItems(IEnumerable items)
        {
            SetSelectedItems(items);
        }

        #endregion IItemsViewModel Members

        #region ICreateNewProjectProvider Members

        IEnumerable<MediaKindExtension> ICreateNewProjectProvider.MediaKinds
        {
            get
            {
                // These three kinds decide which requests GetCreateNewCommand and GetGroupableItem
                // will serve.
                yield return MediaKindExtension.PhotoBook;
                yield return MediaKindExtension.Calendar;
                yield return MediaKindExtension.Card;
            }
        }

        ICommand ICreateNewProjectProvider.GetCreateNewCommand(MediaKindExtension mediaKind)
        {
            switch (mediaKind)
            {
                case MediaKindExtension.PhotoBook:
                case MediaKindExtension.Card:
                case MediaKindExtension.Calendar:
                    // All three supported kinds share one command, which reads the actual kind
                    // from its parameter.
                    return OpenProductSelectionByMediaKindExtensionCommand;
            }
            return null;
        }

        IGroupableItem ICreateNewProjectProvider.GetGroupableItem(MediaKindExtension mediaKind)
        {
            // Gives a grouping descriptor only for the three supported kinds, and null otherwise.
            return ((ICreateNewProjectProvider)this).MediaKinds.Contains(mediaKind) ? new PhotobookGroupableItem(mediaKind) : null;
        }

        // Supplies the group caption and 16-pixel icon for one media kind. The level and culture
        // arguments are not used, and an unknown kind gives null for both.
        private class PhotobookGroupableItem : IGroupableItem
        {
            private readonly MediaKindExtension mediaKind;
            public PhotobookGroupableItem(MediaKindExtension mediaKind)
            {
                this.mediaKind = mediaKind;
            }

            object IGroupableItem.GroupNameFromItem(int level, CultureInfo culture)
            {
                switch (mediaKind)
                {
                    case MediaKindExtension.PhotoBook:
                        return Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOKS;
                    case MediaKindExtension.Calendar:
                        return Strings.IDS_PHOTOBOOKPLUGIN_CALENDARS;
                    case MediaKindExtension.Card:
                        return Strings.IDS_PHOTOBOOKPLUGIN_CARDS;
                }
                return null;
            }

            string IGroupableItem.ImageSourceFromItem(int level, CultureInfo culture)
            {
                switch (mediaKind)
                {
                    case MediaKindExtension.PhotoBook:
                        // Pack URIs that point at icon resources embedded in the Photobook
                        // assembly.
                        return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_photobook_cover_16.png";
                    case MediaKindExtension.Calendar:
                        return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_calendar_16.png";
                    case MediaKindExtension.Card:
                        return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_greeting_card_16.png";
                }
                return null;
            }
        }

        #endregion ICreateNewProjectProvider Members
    }
}
