/*
 * Shows the photo products (photo books, calendars and cards) that imported item providers supply
 * as one grouped collection that can be filtered by kind and searched by name, and forwards
 * actions on the selection to those providers. MEF fills importedProviders. OnImportsSatisfied, a
 * change of filter mode, or an async loader finishing all call UpdateViewContent, which rebuilds
 * the composite collection. A CollectionViewSource groups that collection through
 * ComposableGroupDescription and filters it by SearchQuery. SetSelectedItems splits the selection
 * by runtime type among the providers and picks one providerForSelection, which the Edit, Play,
 * Order, Rename, SaveAs and default actions then call. ContentViewMode switches between the
 * browsing mode and the product-selection mode, and a faked previous view keeps back navigation
 * working.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;
using System.Windows.Input;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Strings = Elnolin.Sdk.Resources.Strings;
using PhotobookStrings = Elnolin.Plugins.Photobook.Resources.Strings;
using Settings = Elnolin.Plugins.Photobook.Properties.Settings;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Exported under the view model name "Photobook.Browsing". The same string keys the thumbnail
    /// size, the display mode, the last-view export and the browsing ContentViewMode throughout the
    /// class.
    /// </summary>
    [Export, ExportViewModel("Photobook.Browsing")]
    public class ProjectBrowsingViewModel : MainViewModelBase, IPartImportsSatisfiedNotification, IItemInfoSupportingViewModel, ISelectionProvider, ISearchResultViewModel, IBrowsingExtension, ILastViewSupport, IProjectBrowsingViewModel
    {
        /// <summary>
        /// Initial value of selectedItems, so Count-based properties such as IsEmptySelection work
        /// before any selection has been set.
        /// </summary>
        private static readonly object[] EmptyCollection = new object[0];
        /// <summary>
        /// The three kinds this view handles. A provider takes part in content, selection and
        /// deletion only if its metadata lists at least one of these.
        /// </summary>
        private static readonly MediaKindExtension[] ValidMediaKindExtensions = new[] {MediaKindExtension.Calendar, MediaKindExtension.Card, MediaKindExtension.PhotoBook};

        /// <summary>
        /// Provider that Edit, Play, Order, Rename, SaveAs and DefaultAction forward to.
        /// SetSelectedItems clears it unless the selection holds exactly one runtime item type.
        /// </summary>
        private IItemsViewModel providerForSelection;
        /// <summary>
        /// Not readonly, because FilteringModes_CurrentChanged replaces it with a fresh source over
        /// the same itemsCollection.
        /// </summary>
        private CollectionViewSource itemsCollectionViewSource;
        /// <summary>
        /// Resolved only when OnContentViewModeChanged has to fake a previous view pointing at the
        /// image library.
        /// </summary>
        private readonly Lazy<ViewModelBase> lazyImageVideoLibraryView;
        private MediaKindExtension? uniqueMediaKindForSelectedItems;
        /// <summary>
        /// Set when FilteringModes is first created. It makes the first CurrentChanged notification
        /// after that a no-op.
        /// </summary>
        private bool isFilteringModesInit;
        private ICollectionView filteringModes;
        /// <summary>
        /// Holds only IProjectInfoProvider items, because SetSelectedItems drops everything else
        /// before storing the array.
        /// </summary>
        private IList selectedItems = EmptyCollection;
        /// <summary>
        /// Its Content is a list of lists. UpdateViewContent puts the "create new" entries first,
        /// followed by one list per provider.
        /// </summary>
        private readonly ObservableCompositeCollection<object> itemsCollection = new ObservableCompositeCollection<object>();
        /// <summary>
        /// Starts with an empty handler, so the event can be invoked without a null check even
        /// after every external subscriber has been removed.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };
        /// <summary>
        /// The order sets the default filter: FilteringModes moves to the first entry, All.
        /// </summary>
        private readonly ProjectFilterMode[] RawFilterModes = new[] {ProjectFilterMode.All, ProjectFilterMode.Calendars, ProjectFilterMode.Cards, ProjectFilterMode.PhotoBooks};

        [ImportingConstructor]        
        public ProjectBrowsingViewModel([Import("MainViewMode.ImageVideoLibrary")] Lazy<ViewModelBase> lazyImageVideoLibraryView) {
            // The lazy view is only dereferenced later, so a missing import is caught here rather
            // than during navigation.
            if (lazyImageVideoLibraryView == null) throw new ArgumentNullException("lazyImageVideoLibraryView");
            
            this.lazyImageVideoLibraryView = lazyImageVideoLibraryView;
            // The source wraps the composite collection, and the single group description turns
            // each item's IGroupableItem data into a ProjectGroupName group.
            this.itemsCollectionViewSource = new CollectionViewSource {Source = this.itemsCollection};
            this.itemsCollectionViewSource.GroupDescriptions.Add(new ComposableGroupDescription());

            // This lambda stays attached to the first view. Later views created on a filter change
            // use ItemsCollectionView_CollectionChanged for the same ItemsCount notification.
            if (this.ItemsCollectionView != null)
                this.ItemsCollectionView.CollectionChanged +=
                    (o, args) => this.ReportPropertyChanged("ItemsCount");

            // The thumbnail size is restored from per-view settings. OnThumbnailSizeChanged writes
            // it back under the same key.
            ThumbnailSize = (int)PhotobookViewHelper.Instance.Settings.GetThumbnailSize("Photobook.Browsing");

            // UpdateViewContent sets this setting once it is sure there are no projects, so later
            // instances open directly in product selection.
            if (Settings.Default.ShowProductSelection) {
                ContentViewMode = "Photobook.ProductSelection";
            }
        }

        /// <summary>
        /// Persists every size change, so the next instance starts with the same value in its
        /// constructor.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue) {
            PhotobookViewHelper.Instance.Settings.SetThumbnailSize("Photobook.Browsing", newValue);
        }

        protected override void OnContentViewModeChanged() {
            // The sidebar is hidden in any mode other than "Photobook.Browsing", so this runs only
            // when leaving browsing with no previous view recorded.
            if (!IsSidebarVisible && PreviousView == null) {
                // Fake a previous view and adopt the correct item context so that the view status bar (title, back 
                // button) behaves as expected.
                var imageVideoLibrary = (MainViewModelBase)lazyImageVideoLibraryView.Value;
                // The image library view model takes the image-library item context before it is
                // used as the previous view.
                imageVideoLibrary.ItemContext = "MainViewMode.ImageLibrary";
                // With no projects, back leads to the real image library view. With projects, it
                // leads to a fake view titled like this view's browsing title, so back returns to
                // browsing.
                PreviousView = ItemsCount == 0
                                   ? new MainViewStatus("MainViewMode.ImageLibrary", imageVideoLibrary)
                                   : new MainViewStatus(new PreviousViewFake("Photobook.Browsing", "Photobook.Browsing", String.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, PhotobookStrings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS)));
            }
 	        // The base call comes after PreviousView is set, so base handling already sees the
 	        // faked view.
 	        base.OnContentViewModeChanged();
        }

        /* Here the following mechanism applies:
         * 
         * - If the project browsing content was accessed through the browsing sidebar, 'ItemsCount' should be 0 and 
         *   we should just navigate to Image Library.
         *   
         * - If the user clicked "Photoproducts" in the Locations sidebar, 'ItemsCount' should be > 0 and we should go
         *   to the stacked view to be consistent with how the Image Library content view is displayed.
         *   
         * - If the user 'entered' project browsing view from any other view than Image Library, we should return to
         *   that view and leave the user with the projection in which the project browsing view was entered from the
         *   first place.
         */
        public override void GoBack() {
            // ItemsCount counts only IProjectInfoProvider entries in the filtered view, so the
            // "create new" entries or a search that hides every project can also bring this
            // branch.
            if (ItemsCount == 0) {
                // A previous view that is this view's own mode or the details view would loop back
                // here, so the image library is selected directly instead.
                if (PreviousView == null || PreviousView.ViewMode == "Photobook.Details" || PreviousView.ViewMode == "Photobook.Browsing") {
                    MainView.TrySelectView("MainViewMode.ImageLibrary");
                } else {
                    base.GoBack();
                }
            } else {
                // Only non-browsing modes enable back navigation (IsBackNavigationSupported), so
                // with items present this branch always comes from a mode such as product
                // selection.
                Trace.Assert(!IsSidebarVisible, "GoBack should be called only if sidebar is not visibile to restore normal workflow.");
                // Returning to browsing and clearing PreviousView lets OnContentViewModeChanged
                // fake a fresh previous view the next time the mode leaves browsing.
                ContentViewMode = "Photobook.Browsing";
                PreviousView = null;
            }
        }

        #region Overrides of MainViewModelBase

        /// <summary>
        /// Listed as dependent on ContentViewMode so that bindings refresh the title whenever the
        /// mode switches.
        /// </summary>
        [PropertyDependency("ContentViewMode")]
        public override string Title {
            get {
                // Product selection has its own title. Every other mode, including browsing, uses
                // the formatted browsing title.
                switch (ContentViewMode) {
                    case "Photobook.ProductSelection":
                        return PhotobookStrings.IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOPRODUCT;
                    default:
                        return String.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, PhotobookStrings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS);
                }
            }
        }

        public override string BackButtonText {
            get {
                return String.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, PhotobookStrings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS);
            }
        }

        /// <summary>
        /// Returns no adapter, because items come from the imported providers and not from a
        /// library adapter.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter {
            get { return null; }
        }

        /// <summary>
        /// This property and the three below all derive from whether ContentViewMode is the
        /// browsing mode. Back navigation is the inverse of the other three.
        /// </summary>
        [PropertyDependency("ContentViewMode")]
        public override bool IsSidebarVisible {
            get { return ContentViewMode == "Photobook.Browsing"; }
        }

        [PropertyDependency("ContentViewMode")]
        public override bool IsBrowsingView {
            get { return ContentViewMode == "Photobook.Browsing"; }
        }

        [PropertyDependency("ContentViewMode")]
        public override bool HasTaskbarCenterButtonCutout {
            get { return ContentViewMode == "Photobook.Browsing"; }
        }

        [PropertyDependency("ContentViewMode")]
        public override bool IsBackNavigationSupported {
            get { return ContentViewMode != "Photobook.Browsing"; }
        }

        #endregion

        /// <summary>
        /// Always the view of the current itemsCollectionViewSource. Callers that keep a reference
        /// must re-read it after the ItemsCollectionView change notification that a filter change
        /// raises.
        /// </summary>
        public ICollectionView ItemsCollectionView {
            get {
                return itemsCollectionViewSource.View;
            }
        }

        /// <summary>
        /// Fixed to true. The value has no other input.
        /// </summary>
        public bool ShowHeader {
            get { return true; }
        }

        /// <summary>
        /// Counts through the view, so the active search filter applies. For example, three
        /// projects with a query matching one give 1.
        /// </summary>
        public int ItemsCount {
            get {
                return ItemsCollectionView != null ? ItemsCollectionView.OfType<IProjectInfoProvider>().Count() : 0;
            }
        }

        /// <summary>
        /// Does nothing unless SetSelectedItems found a single item type with a matching provider.
        /// </summary>
        public void DefaultAction() {
            if (providerForSelection != null) {
                providerForSelection.DefaultAction(selectedItems);
            }
        }

        /// <summary>
        /// Depends on the unique kind and on both selection-size properties, so the menu text
        /// updates after every SetSelectedItems.
        /// </summary>
        [PropertyDependency("UniqueMediaKindForSelectedItems", "IsEmptySelection", "IsSingleSelection")]
        public string DeleteMenuItemText {
            get {
                // An empty selection gets the generic singular text before the kind is looked at.
                if (IsEmptySelection) return PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCT;

                // UniqueMediaKindForSelectedItems is null for mixed kinds, which falls through to
                // the generic plural text.
                switch (UniqueMediaKindForSelectedItems) {
                    case MediaKindExtension.PhotoBook:
                        return IsSingleSelection ?  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOKS;
                    case MediaKindExtension.Card:
                        return IsSingleSelection ?  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CARD : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CARDS;
                    case MediaKindExtension.Calendar:
                        return IsSingleSelection ?  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDARS;
                }

                return  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS;
            }
        }

        /// <summary>
        /// Only requires a non-empty selection. Unlike Edit or Play, deletion does not need
        /// providerForSelection.
        /// </summary>
        internal bool CanDelete {
            get { return selectedItems.Count > 0; }
        }

        public void Delete() {
            // Guards against being called directly with an empty selection, which would otherwise
            // reach the message box with a count of zero.
            if (!CanDelete) return;

            string product;
            string question;
            // Picks the dialog caption and the question format by the unique kind of the
            // selection, in singular or plural form.
            switch (UniqueMediaKindForSelectedItems) {
                case MediaKindExtension.PhotoBook:
                    product = IsSingleSelection ?  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOKS;
                    question = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_PHOTOBOOKS;
                    break;
                case MediaKindExtension.Card:
                    product = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CARD : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CARDS;
                    question = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CARD : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CARDS;
                    break;
                case MediaKindExtension.Calendar:
                    product = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDARS;
                    question = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CALENDAR : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CALENDARS;
                    break;
                default:
                    product =  PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS;
                    question = IsSingleSelection ? PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT : PhotobookStrings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT;                    
                    break;
            }

            // A single selection formats its item's string form into the question. A larger
            // selection formats the item count, for example 3 for three selected cards.
            if (IsSingleSelection) {
                question = String.Format(CultureInfo.CurrentCulture, question, selectedItems[0]);
            } else {
                question = String.Format(CultureInfo.CurrentCulture, question, selectedItems.Count);
            }

            // Nothing is deleted unless the user answers Yes.
            if (UXMessageBox.Show(question, product, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                // Every eligible provider receives the whole selection, not just its own items as
                // in SetSelectedItems.
                var providers = 
                        importedProviders
                            .Where(item => item.Metadata.MediaKindExtensions.Intersect(ValidMediaKindExtensions).Any())
                            .Select(item => item.Value)
                            .ToList();
                foreach (var provider in providers) {
                    provider.Delete(selectedItems);
                }
            }
        }

        internal bool CanEdit {
            get {
                // The field is copied to a local before it is checked and used. Edit, Play and
                // Order below follow the same pattern.
                var projectProvider = providerForSelection;
                return projectProvider != null && projectProvider.CanEdit(selectedItems);
            }
        }

        internal void Edit() {
            var projectProvider = providerForSelection;
            if (projectProvider != null) {
                projectProvider.Edit(selectedItems);
            }
        }

        internal bool CanPlay {
            get {
                var projectProvider = providerForSelection;
                return projectProvider != null && projectProvider.CanPlay(selectedItems);
            }
        }

        internal void Play() {
            var projectProvider = providerForSelection;
            if (projectProvider != null) {
                projectProvider.Play(selectedItems);
            }
        }

        internal bool CanOrder {
            get {
                var projectProvider = providerForSelection;
                return projectProvider != null && projectProvider.CanOrder(selectedItems);
            }
        }
        
        internal void Order() {
            var projectProvider = providerForSelection;
            if (projectProvider != null) {
                projectProvider.Order(selectedItems);
            }
        }

        /// <summary>
        /// Call whenever the view's selection changes. Anything that is not an IProjectInfoProvider
        /// is dropped before the selection is stored.
        /// </summary>
        public void SetSelectedItems(IList items) {
            var selection = items.OfType<IProjectInfoProvider>().ToArray();

            selectedItems = selection;
            var providers =
                        importedProviders
                            .Where(item => item.Metadata.MediaKindExtensions.Intersect(ValidMediaKindExtensions).Any())
                            .Select(item => item.Value)
                            .ToList();
            // Groups the selection by runtime type, so each provider can pick the items whose type
            // equals its ItemType.
            var itemsByProvider = selectedItems.Cast<object>().GroupBy(item => item.GetType()).ToDictionary(group => group.Key);
                
            foreach (var provider in providers) {
                // A provider with no matching items receives null instead of an empty array.
                var itemsForProvider = itemsByProvider.ContainsKey(provider.ItemType) ? itemsByProvider[provider.ItemType].ToArray() : null;

                if (itemsForProvider != null) {
                    // If several providers had items, the last one in provider order would win
                    // here. The type-count check below clears it in that case.
                    providerForSelection = provider;
                }

                provider.SetSelectedItems(itemsForProvider);
            }
            // Two selected types (for example photo books and cards from different providers) or
            // none leave no single target, so type-specific actions are disabled.
            if (itemsByProvider.Keys.Count != 1) {
                providerForSelection = null;
            }

            // Listeners are told after the providers have received their part of the selection.
            selectionChanged.Invoke(this, EventArgs.Empty);

            ReportPropertyChanged("SelectedItems");
            ReportPropertyChanged("IsItemInfoEnabled");

            // Distinct kinds decide the unique kind. Two calendars give Calendar, while a calendar
            // and a card, or an empty selection, give null.
            var distinctMediaKindExtensions =
                selection
                    .Select(p => p.MediaKindExtension)
                    .Distinct()
                    .ToArray();
            UniqueMediaKindForSelectedItems = (distinctMediaKindExtensions.Length == 1) ? distinctMediaKindExtensions[0] : (MediaKindExtension?) null; 
        }

        public IList SelectedItems {
            get { return selectedItems; }
        }

        public MediaKindExtension? UniqueMediaKindForSelectedItems {
            get { return uniqueMediaKindForSelectedItems; }
            set {
                // The change notification is raised only on a real change, which also drives
                // DeleteMenuItemText through its dependency.
                if (uniqueMediaKindForSelectedItems == value) return;

                uniqueMediaKindForSelectedItems = value;
                ReportPropertyChanged("UniqueMediaKindForSelectedItems");
            }
        }

        /// <summary>
        /// Recomputed when SetSelectedItems reports SelectedItems.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection {
            get { return selectedItems.Count == 1; }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection {
            get { return selectedItems.Count == 0; }
        }
   
        /// <summary>
        /// The publish, upload and open-file commands are taken from the main view, so their
        /// behaviour does not depend on this view's selection.
        /// </summary>
        public ICommand PublishCommand {
            get { return MainView.PublishCommand; }
        }

        public ICommand UploadCommand {
            get { return MainView.UploadCommand; }
        }

        public ICommand OpenFileDialogCommand {
            get { return MainView.OpenFileDialogCommand; }
        }
        
        /// <summary>
        /// Each get creates a new command. Its callbacks read the selection state at execution
        /// time, not at creation.
        /// </summary>
        public ICommand DeleteCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = param => CanDelete,
                        ExecuteCallback = param => Delete()
                    };
            }
        }

        public ICommand OrderCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = param => CanOrder,
                        ExecuteCallback = param => Order()
                    };
            }
        }

        public ICommand PlayCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = param => CanPlay,
                        ExecuteCallback = param => Play()
                    };
            }
        }

        public ICommand EditCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = param => CanEdit,
                        ExecuteCallback = param => Edit()
                    };
            }
        }

        /// <summary>
        /// Always false. The attribute notes the property is used from XAML, so it stays an
        /// instance member.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in XAML")]
        public bool IsAdvancedEditingVisible {
            get { return false; }
        }

        /// <summary>
        /// Rename and SaveAs check providerForSelection inside the callbacks, because it can change
        /// between CanExecute and Execute.
        /// </summary>
        public ICommand SaveAsCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = e => providerForSelection != null && providerForSelection.CanSaveAs(selectedItems),
                        ExecuteCallback = e => { if (providerForSelection != null) providerForSelection.SaveAs(selectedItems); }
                    };
            }
        }

        public ICommand RenameCommand {
            get {
                return new GenericCommand
                    {
                        CanExecuteCallback = e => providerForSelection != null && providerForSelection.CanRename(selectedItems),
                        ExecuteCallback = e => { if (providerForSelection != null) providerForSelection.Rename(selectedItems); }
                    };
            }
        }

        /// <summary>
        /// The slideshow command also comes from the main view.
        /// </summary>
        public ICommand CreateSlideshowCommand {
            get { return MainView.CreateSlideshowCommand; } 
        }

        public ICommand CreateVirtualAlbumCommand {
            // this feature is not supported for photo products.
            get { return null; }
        }

        #region Implementation of IPartImportsSatisfiedNotification

        /// <summary>
        /// Runs after MEF has set importedProviders, so the first content build sees the providers.
        /// </summary>
        void IPartImportsSatisfiedNotification.OnImportsSatisfied() {
            UpdateViewContent();
        }

        #endregion

        #region Implementation of ISelectionProvider

        IEnumerable ISelectionProvider.SelectedItems {
            get { return SelectedItems; }
        }

        bool ISelectionProvider.IsSingleSelection {
            get { return IsSingleSelection; }
        }

        bool ISelectionProvider.IsEmptySelection {
            get { return IsEmptySelection; }
        }

        /// <summary>
        /// Reports no selection source, and below no group or sort description. Grouping is handled
        /// by this view's own CollectionViewSource.
        /// </summary>
        SelectionSource ISelectionProvider.SelectionSource {
            get { return SelectionSource.None; }
        }

        /// <summary>
        /// Exposes the filtered, grouped view, not the raw composite collection.
        /// </summary>
        IEnumerable ISelectionProvider.Items {
            get { return ItemsCollectionView; }
        }

        GroupDescription ISelectionProvider.Description {
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription {
            get { return null; }
        }

        /// <summary>
        /// Subscriptions go to the private event that SetSelectedItems raises.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        #endregion

        #region Implementation of IProjectBrowsingViewModel

        /// <summary>
        /// Created lazily on first access. UpdateViewContent also reads it, so the first content
        /// build creates it with All as the current item.
        /// </summary>
        public ICollectionView FilteringModes {
            get {
                if (filteringModes == null) {
                    isFilteringModesInit = true;
                    filteringModes = CollectionViewSource.GetDefaultView(RawFilterModes);                    
                    // Moves to the first entry (All) before the handler is attached, so the
                    // initial position does not trigger a rebuild.
                    filteringModes.MoveCurrentToFirst();
                    filteringModes.CurrentChanged += FilteringModes_CurrentChanged;
                }

                return filteringModes;
            }
        }                

        /// <summary>
        /// Rebuilds the content for the newly selected filter mode. The first notification after
        /// creation only clears isFilteringModesInit.
        /// </summary>
        void FilteringModes_CurrentChanged(object sender, EventArgs e) {
            if (isFilteringModesInit) {
                isFilteringModesInit = false;
            } else {
                if (importedProviders != null) {

                    // Detaching from the old view keeps a stale view from raising ItemsCount
                    // notifications.
                    if (ItemsCollectionView != null)
                        ItemsCollectionView.CollectionChanged -= ItemsCollectionView_CollectionChanged;

                    // Repopulating happens before the new source is created. UpdateViewContent
                    // reads the new FilteringModes.CurrentItem.
                    UpdateViewContent();
                    
                    // A new source gives a fresh view with new grouping. It is created without a
                    // filter, hence the UpdateFilter call after it.
                    itemsCollectionViewSource = new CollectionViewSource { Source = itemsCollection };
                    itemsCollectionViewSource.GroupDescriptions.Add(new ComposableGroupDescription());

                    if (ItemsCollectionView != null)
                        ItemsCollectionView.CollectionChanged += ItemsCollectionView_CollectionChanged;
                    UpdateFilter();
                    // Bindings hold the old view until this notification tells them to re-read
                    // ItemsCollectionView.
                    ReportPropertyChanged("ItemsCollectionView");
                }
            }
        }

        void ItemsCollectionView_CollectionChanged(object o, NotifyCollectionChangedEventArgs args) {
            ReportPropertyChanged("ItemsCount");
        }
        #endregion

        /// <summary>
        /// Recomposition is allowed, and the empty array lets the LINQ queries run before MEF has
        /// supplied any exports.
        /// </summary>
        [ImportMany(typeof(IItemsViewModel), AllowRecomposition = true)]
        private IEnumerable<Lazy<IItemsViewModel, IExportProjectItemsMetadata>> importedProviders = new Lazy<IItemsViewModel, IExportProjectItemsMetadata>[0];

        /// <summary>
        /// Rebuilds the composite collection from the providers in Priority order, keeping only
        /// projects of the current filter mode's kind. It also decides whether to switch future
        /// sessions to product selection, and waits for async loaders that have not finished.
        /// </summary>
        private void UpdateViewContent() {
            var providers =
                    importedProviders
                        .Where(item => item.Metadata.MediaKindExtensions.Intersect(ValidMediaKindExtensions).Any())
                        .OrderBy(item => item.Metadata.Priority)
                        .Select(item => item.Value)
                        .ToList();

            // The content is cleared and refilled in place, so the collection the view wraps stays
            // the same.
            var items = itemsCollection.Content;
            items.Clear();

            // A set, so duplicate "create new" entries are dropped according to
            // CreateNewProjectViewModel's own equality.
            var toplevelItems = new HashSet<CreateNewProjectViewModel>();

            var refs = new List<IList>();
            // Reading FilteringModes here creates the filter view on first use.
            var filterMode = (ProjectFilterMode)FilteringModes.CurrentItem;
            switch (filterMode) {
                case ProjectFilterMode.PhotoBooks:
                    foreach (var provider in providers) {
                        // Filtered modes copy matching projects into a new list per provider. For
                        // example, in Calendars mode with providers at priority 1 and 2, the
                        // content becomes the create-new array, then the calendars of the first
                        // provider, then those of the second.
                        var filteredItems =
                            provider.Items.OfType<IProjectInfoProvider>()
                                .Where(item => item.MediaKindExtension == MediaKindExtension.PhotoBook).ToList();
                        refs.Add(filteredItems);
                        var creator = provider as ICreateNewProjectProvider;
                        if(creator!=null)
                            toplevelItems.Add(new CreateNewProjectViewModel(MediaKindExtension.PhotoBook, creator.GetGroupableItem(MediaKindExtension.PhotoBook), creator.GetCreateNewCommand(MediaKindExtension.PhotoBook)));
                    }
                    break;
                case ProjectFilterMode.Calendars:
                    foreach (var provider in providers) {
                        var filteredItems =
                            provider.Items.OfType<IProjectInfoProvider>()
                                .Where(item => item.MediaKindExtension == MediaKindExtension.Calendar).ToList();
                        refs.Add(filteredItems);
                        var creator = provider as ICreateNewProjectProvider;
                        if (creator != null)
                            toplevelItems.Add(new CreateNewProjectViewModel(MediaKindExtension.Calendar, creator.GetGroupableItem(MediaKindExtension.Calendar), creator.GetCreateNewCommand(MediaKindExtension.Calendar)));
                    }
                    break;
                case ProjectFilterMode.Cards:
                    foreach (var provider in providers) {
                        var filteredItems =
                            provider.Items.OfType<IProjectInfoProvider>()
                                .Where(item => item.MediaKindExtension == MediaKindExtension.Card).ToList();
                        refs.Add(filteredItems);
                        var creator = provider as ICreateNewProjectProvider;
                        if (creator != null)
                            toplevelItems.Add(new CreateNewProjectViewModel(MediaKindExtension.Card, creator.GetGroupableItem(MediaKindExtension.Card), creator.GetCreateNewCommand(MediaKindExtension.Card)));
                    }
                    break;
                default:
                    foreach (var provider in providers) {
                        // In All mode the provider's own Items collection is added as is, not a
                        // filtered copy.
                        refs.Add(provider.Items);
                        // A provider can support more than one mediaKindExtension, even though it's quite improbable
                        var creator = provider as ICreateNewProjectProvider;
                        if (creator == null) continue;                        
                        // One "create new" entry is added for every kind the creator reports, not
                        // just the three valid kinds.
                        foreach (var kind in creator.MediaKinds) {                        
                            toplevelItems.Add(new CreateNewProjectViewModel(kind, creator.GetGroupableItem(kind), creator.GetCreateNewCommand(kind)));
                        }                        
                    }

                    break;
            }

            // The "create new" entries are always added as the first sub-list, before any project
            // list.
            items.Add(toplevelItems.ToArray());

            foreach (var value in refs) {
                items.Add(value);
            }

            var itemsLoaders = providers.OfType<ILoadItemsAsync>().ToList();
            // All() is true when there are no async loaders, so then only an empty ItemsCount
            // decides. The setting is saved at once so that the constructor of the next instance
            // opens product selection.
            if (itemsLoaders.All(x => x.AreItemsLoaded) && ItemsCount == 0) {
                // We know for sure that there are no calendars nor photo books; so we can show the list of all products
                Settings.Default.ShowProductSelection = true;
                Settings.Default.Save();
            } else {
                foreach (var loader in itemsLoaders) {
                    // Removing before re-adding keeps a loader from calling back more than once
                    // for the same rebuild. Already-loaded loaders stay unsubscribed.
                    loader.ItemsLoaded -= loadItemsAsync_ItemsLoaded;
                    if (!loader.AreItemsLoaded)
                        loader.ItemsLoaded += loadItemsAsync_ItemsLoaded;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole content when a loader finishes, which also re-runs the loader and
        /// empty-list checks.
        /// </summary>
        private void loadItemsAsync_ItemsLoaded(object sender, EventArgs e) {
            UpdateViewContent();
        }

        /// <summary>
        /// Turns each item into a group key from the IGroupableItem name and image for the
        /// requested level and culture.
        /// </summary>
        private class ComposableGroupDescription : GroupDescription {
            public override object GroupNameFromItem(object item, int level, CultureInfo culture) {
                if (item == null) {
                    throw new ArgumentNullException("item");
                }

                var groupableItem = item as IGroupableItem;
                if (groupableItem != null) {
                    return new ProjectGroupName(groupableItem.GroupNameFromItem(level, culture), groupableItem.ImageSourceFromItem(level, culture));
                }

                // Items without IGroupableItem fail a trace assertion but still fall into a group
                // with an empty name, so grouping does not throw.
                Trace.Fail("Item does not implement IGroupableItem: " + item.GetType());
                return new ProjectGroupName(String.Empty, String.Empty);
            }
        }

        #region ProjectGroupName

        /// <summary>
        /// Group key whose equality, hashing and ordering all use the header's string form,
        /// compared case-insensitively. The icon path plays no part.
        /// </summary>
        private class ProjectGroupName : IComparable, IComparable<ProjectGroupName> {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "used in binding")]
            public object Header { get; private set; }

            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "used in binding")]
            public String IconPath { get; private set; }

            public ProjectGroupName(object header, String iconPath) {
                Header = header;
                IconPath = iconPath;
            }

            public override String ToString() {
                // A null header compares as the empty string.
                return Header == null ? String.Empty : Header.ToString();
            }

            public override int GetHashCode() {
                // Hashes the same case-insensitive string that Compare uses, so "Cards" and
                // "cards" have the same hash and are equal.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
            }

            public override bool Equals(object obj) {
                // A non-ProjectGroupName argument becomes null in CompareTo and is therefore never
                // equal to this instance.
                return CompareTo(obj) == 0;
            }

            public int CompareTo(object obj) {
                return Compare(this, obj as ProjectGroupName);
            }

            public int CompareTo(ProjectGroupName other) {
                return Compare(this, other);
            }

            public static bool operator ==(ProjectGroupName left, ProjectGroupName right) {
                return Compare(left, right) == 0;
            }

            public static bool operator !=(ProjectGroupName left, ProjectGroupName right) {
                return Compare(left, right) != 0;
            }

            public static bool operator <(ProjectGroupName left, ProjectGroupName right) {
                return Compare(left, right) < 0;
            }

            public static bool operator >(ProjectGroupName left, ProjectGroupName right) {
                return Compare(left, right) > 0;
            }

            /// <summary>
            /// Null sorts before any instance, and two nulls are equal. Otherwise the result is the
            /// ordinal, case-insensitive comparison of the header strings.
            /// </summary>
            private static int Compare(ProjectGroupName left, ProjectGroupName right) {
                if (ReferenceEquals(left, null)) {
                    return ReferenceEquals(right, null) ? 0 : -1;
                }

                if (ReferenceEquals(right, null))
                    return 1;

                return String.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion

        #region PreviousViewFake

        private class PreviousViewFake : MainViewModelBase {
            private readonly string title;

            public PreviousViewFake(string viewMode, object itemContext, string title) {
                this.ItemContext = itemContext;
                this.title = title;
                // Called with the given view mode after the item context and title are set.
                Activate(viewMode);
            }

            public override string Title {
                get { return title; }
            }

            /// <summary>
            /// Reports not being a browsing view, regardless of the view mode it was given.
            /// </summary>
            public override bool IsBrowsingView {
                get { return false; }
            }

            protected override LibraryAdapter LibraryAdapter {
                get { return null; }
            }
        }

        #endregion

        #region Implementation of IBrowsingExtension

        /// <summary>
        /// Search requests from a search view model are not handled through this extension.
        /// Searching here goes through SearchQuery and UpdateFilter instead.
        /// </summary>
        public void BeginHandleSearchRequest(ISearchViewModel sender) {
            throw new NotSupportedException();
        }

        #endregion

        #region Overrides of MainViewModelBase

        /// <summary>
        /// The filter is reapplied after base handling, once SearchQuery holds the new text.
        /// </summary>
        protected override void OnSearchStringChanged() {
            base.OnSearchStringChanged();
            UpdateFilter();
        }

        /// <summary>
        /// Runs after a search stops and reapplies the filter for the query as it now stands.
        /// </summary>
        protected override void OnSearchStopped() {
            base.OnSearchStopped();
            UpdateFilter();
        }

        /// <summary>
        /// An empty query removes the filter completely instead of applying one that matches
        /// everything.
        /// </summary>
        private void UpdateFilter() {
            var collection = ItemsCollectionView;

            if (String.IsNullOrEmpty(SearchQuery))
                collection.Filter = null;
            else
                collection.Filter = IsItemVisible;
        }

        /// <summary>
        /// While searching, only INamedItem entries whose name contains the query, ignoring case,
        /// stay visible. For example, the query "trip" keeps "Summer Trip". Other entries are
        /// hidden.
        /// </summary>
        private bool IsItemVisible(object obj) {
            var item = obj as INamedItem;
            if (item != null)
                return item.Name.IndexOf(SearchQuery, StringComparison.CurrentCultureIgnoreCase) != -1;
            return false;
        }
        #endregion

        #region IMediaItemDisplayModeChanger

        /// <summary>
        /// Zoom is available and shown only in thumbnail display mode.
        /// </summary>
        [PropertyDependency("MediaItemDisplayMode")]
        public virtual bool CanZoom {
            get { return MediaItemDisplayMode == MediaItemDisplayMode.Thumbnail; }
        }

        [PropertyDependency("MediaItemDisplayMode")]
        public virtual bool IsZoomVisible {
            get { return MediaItemDisplayMode == MediaItemDisplayMode.Thumbnail; }
        }

        public virtual bool CanChangeMediaItemDisplayMode {
            get { return true; }
        }

        public virtual bool IsMediaItemDisplayModesSelectorVisible {
            get { return true; }
        }

        /// <summary>
        /// The value lives in per-view settings, not in a field, so the getter always reads the
        /// stored mode.
        /// </summary>
        public virtual MediaItemDisplayMode MediaItemDisplayMode {
            get {
                return PhotobookViewHelper.Instance.Settings.GetMediaItemDisplayMode("Photobook.Browsing");
            }
            set {
                // Changes are taken only while this view is the current content and the value
                // differs from the stored setting, which the getter reads.
                if (value != MediaItemDisplayMode && MainView.CurrentContentViewModel == this) {
                    PhotobookViewHelper.Instance.Settings.SetMediaItemDisplayMode("Photobook.Browsing", value);
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        #endregion

        #region Implementation of IItemInfoSupportingViewModel

        /// <summary>
        /// Raised together with SelectedItems at the end of SetSelectedItems.
        /// </summary>
        public bool IsItemInfoEnabled {
            get { return selectedItems != null; }
        }

        public bool IsItemInfoVisible {
            get { return (bool) GetValue(IsItemInfoVisibleProperty); }
            set { SetValue(IsItemInfoVisibleProperty, value); }
        }
        /// <summary>
        /// Registered with no explicit metadata, so it starts as false.
        /// </summary>
        public static readonly DependencyProperty IsItemInfoVisibleProperty = DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(ProjectBrowsingViewModel));

        #endregion

        #region retrieves the supported product kinds

        /// <summary>
        /// Collects the projects of one kind from every provider whose metadata lists that kind, in
        /// Priority order. Only projects that also implement IAddToApplicable are kept. A new list
        /// is built on every call.
        /// </summary>
        private IEnumerable<IAddToApplicable> GetProductsByKind(MediaKindExtension kind) {
            var result = new List<IAddToApplicable>();
            var providers =
                        importedProviders
                        .Where(item => item.Metadata.MediaKindExtensions.Contains(kind))
                        .OrderBy(item => item.Metadata.Priority)
                        .Select(item => item.Value)
                        .ToList();
            foreach (IItemsViewModel itemsViewModel in providers)
            {
                var list = itemsViewModel.Items.OfType<IProjectInfoProvider>()
                    .Where(item => item.MediaKindExtension == kind)
                    .OfType<IAddToApplicable>();
                result.AddRange(list);
            }
            return result;
        }

        /// <summary>
        /// Each of these three properties recomputes its list on every read.
        /// </summary>
        public IEnumerable<IAddToApplicable> PhotoBooks {
            get { return GetProductsByKind(MediaKindExtension.PhotoBook); }
        }

        public IEnumerable<IAddToApplicable> Calendars {
            get { return GetProductsByKind(MediaKindExtension.Calendar); }
        }

        public IEnumerable<IAddToApplicable> Cards {
            get { return GetProductsByKind(MediaKindExtension.Card); }
        }

        #endregion

        #region Implementation of ILastViewSupport

        /// <summary>
        /// Looks up the export named "Photobook.Browsing" from the default composition container on
        /// every access.
        /// </summary>
        ILastView ILastViewSupport.LastView {
            get {
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Photobook.Browsing");
            }
        }
        #endregion
    }
}
