namespace Elnolin.Plugins.Photobook.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using Ellemex;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.MediaLibrary;

    using Elnolin.Plugins.Photobook.Models;
    using Elnolin.Plugins.Photobook.Resources;
    using Elnolin.Plugins.Photobook.Helper;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Controls;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Features.LastView;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// PhotobookDetailsViewModel
    /// </summary>
    [Export]
    [ExportViewModel("Photobook.Details")]
    public class PhotobookDetailsViewModel : MainViewModelBase, IItemInfoSupportingViewModel, ISelectionProvider, ILastViewSupport
    {
        /// <summary>
        /// IsItemInfoVisible dependency property
        /// </summary>
        public static readonly DependencyProperty IsItemInfoVisibleProperty =
                DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(PhotobookDetailsViewModel));

        /// <summary>
        /// The browsing view model does the actual edit, order, play, save-as, rename and delete
        /// work. This view only hands it a one-element list.
        /// </summary>
        private readonly PhotobookBrowsingViewModel browsingViewModel;

        /// <summary>
        /// Occurs when selection has changed.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };

        [ImportingConstructor]
        public PhotobookDetailsViewModel(PhotobookBrowsingViewModel browsingViewModel)
        {
            this.browsingViewModel = browsingViewModel;
        }



        private IItemsViewModel ItemsViewModel
        {
            get { return this.browsingViewModel; }
        }

        /// <summary>
        /// A new list is built on every read. When no project is set it holds a single null rather
        /// than being empty.
        /// </summary>
        private IList Items
        {
            get { return new List<object> { this.Photobook }; }
        }

        /// <summary>
        /// Gets the title to display for this view
        /// </summary>
        public override string Title
        {
            get
            {
                return Elnolin.Plugins.Photobook.Resources.Strings.IDS_PHOTOBOOKPLUGIN_BROWSING_VIEW_TITLE;
            }
        }

        /// <summary>
        /// Gets the name of the photobook.
        /// </summary>
        public string PhotobookName
        {
            get
            {
                // Returns an empty string rather than null when no project is set.
                return this.Photobook != null ? this.Photobook.Name : string.Empty;
            }
        }

        /// <summary>
        /// Gets the detail infos.
        /// </summary>
        /// <value>The detail infos.</value>
        public IEnumerable PhotobookDetailInfos
        {
            get
            {
                if (this.Photobook != null)
                {
                    yield return new KeyValuePair<string, string>(Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PRODUCT,
                        Helper.PhotoproductExtensions.GetLocalizedName(this.Photobook.Product));
                    var pages = this.Photobook.Pages;
                    // A negative page count hides the row: Pages = -1 shows nothing, while 0 shows
                    // "0". Without a project the sequence is empty.
                    if (pages >= 0)
                    {
                        yield return new KeyValuePair<string, string>(Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PAGES,
                            pages.ToString(CultureInfo.CurrentCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the media library adapter.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        /// <summary>
        /// Gets the photobook.
        /// </summary>
        public PhotobookViewModel Photobook
        {
            // An item context of any other type reads as null and is treated as no project.
            get { return this.ItemContext as PhotobookViewModel; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PhotobookDetailsViewModel"/>
        /// supports back navigation.
        /// </summary>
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
            get { return true; }
        }

        /// <summary>
        /// Gets the text of the delete menu item.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public string DeleteMenuItemText
        {
            get
            {
                // Recomputed whenever SelectedItems is reported as changed, which
                // OnItemContextChanged does, so the label follows the kind of the newly shown
                // project.
                if (this.Photobook == null)
                    return Sdk.Resources.Strings.IDS_DELETE_ITEM;

                switch (this.Photobook.MediaKindExtension)
                {
                    case MediaKindExtension.PhotoBook:
                        return Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK;
                    case MediaKindExtension.Card:
                        return Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CARD;
                    case MediaKindExtension.Calendar:
                        return Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR;
                    default:
                        // Trace.Fail flags an unsupported kind, but a generic label is still
                        // returned so the menu item keeps working.
                        System.Diagnostics.Trace.Fail("Unsupported MediaKindExtension.");
                        return Sdk.Resources.Strings.IDS_DELETE_ITEM;
                }
            }
        }

        /// <summary>
        /// Deletes the see <see cref="PhotobookViewModel"/> object.
        /// </summary>
        public void Delete()
        {
            if (this.Photobook == null)
                return;

            string title;
            string messageFormatString;

            // Title and question are chosen per kind. Unknown kinds fall back to the photobook
            // wording after Trace.Fail, so both variables are always assigned before use.
            switch (this.Photobook.MediaKindExtension)
            {
                case MediaKindExtension.PhotoBook:
                    title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK;
                    messageFormatString = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK;
                    break;
                case MediaKindExtension.Card:
                    title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CARD;
                    messageFormatString = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CARD;
                    break;
                case MediaKindExtension.Calendar:
                    title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR;
                    messageFormatString = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CALENDAR;
                    break;
                default:
                    System.Diagnostics.Trace.Fail("Unsupported MediaKindExtension.");
                    title = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK;
                    messageFormatString = Strings.IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK;
                    break;
            }

            // The project name is the only format argument.
            var message = string.Format(CultureInfo.CurrentCulture, messageFormatString, this.Photobook.Name);

            // Deletion only happens on Yes. Any other result leaves the project untouched.
            if (UXMessageBox.Show(message, title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                MainView.TrySelectView("Photobook.Browsing");
                this.ItemsViewModel.Delete(this.Items);
            }
        }


        /// <summary>
        /// Called when the item context changes.
        /// </summary>
        /// <param name="oldValue">The old item context.</param>
        /// <param name="newValue">The new item context.</param>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            // Name and details are refreshed first. IsItemInfoEnabled and SelectedItems follow,
            // and SelectedItems also drives DeleteMenuItemText. The view is then stored as last
            // view for the new context.
            this.ReportPropertyChanged("PhotobookName", "PhotobookDetailInfos");

            this.ReportPropertyChanged("IsItemInfoEnabled", "SelectedItems");
            this.SaveAsLastView();
        }

        /// <summary>
        /// Called when the photobook name has changed.
        /// </summary>
        public void OnPhotobookNameChanged()
        {
            this.ReportPropertyChanged("PhotobookName");
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                // Each read creates a new command. CanExecute and Execute both evaluate Items at
                // call time, so they act on whatever project is current then.
                return new GenericCommand
                {
                    CanExecuteCallback = _ => ItemsViewModel.CanEdit(Items),
                    ExecuteCallback = _ => ItemsViewModel.Edit(Items)
                };
            }
        }

        public ICommand OrderCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = _ => ItemsViewModel.CanOrder(Items),
                    ExecuteCallback = _ => ItemsViewModel.Order(Items)
                };
            }
        }

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // Enabled whenever a project is set. Confirmation happens inside Delete, not here.
                return new GenericCommand
                {
                    CanExecuteCallback = _ => this.Photobook != null,
                    ExecuteCallback = _ => this.Delete()
                };
            }
        }


        /// <summary>
        /// Gets the create slideshow command.
        /// </summary>
        public ICommand CreateSlideshowCommand
        {
            get
            {
                return this.MainView.CreateSlideshowCommand;
            }
        }

        /// <summary>
        /// Gets the create virtual album command, which is not available here.
        /// </summary>
        public ICommand CreateVirtualAlbumCommand
        {
            get
            {
                // Controls bound to this get no command.
                return null;
            }
        }


        /// <summary>
        /// Gets the play command.
        /// </summary>
        public ICommand PlayCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = _ => ItemsViewModel.CanPlay(Items),
                    ExecuteCallback = _ => ItemsViewModel.Play(Items)
                };
            }
        }

        /// <summary>
        /// Gets the save as command.
        /// </summary>
        public ICommand SaveAsCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = _ => ItemsViewModel.CanSaveAs(Items),
                    ExecuteCallback = _ => ItemsViewModel.SaveAs(Items)
                };
            }
        }

        /// <summary>
        /// Gets the rename command.
        /// </summary>
        public ICommand RenameCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = _ => ItemsViewModel.CanRename(Items),
                    ExecuteCallback = _ => ItemsViewModel.Rename(Items)
                };
            }
        }

        /// <summary>
        /// Gets a value indicating whether the workflow beyond just burning is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the workflow beyond just burning is visible; otherwise, <c>false</c>.
        /// </value>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "Used in XAML")]
        public bool IsAdvancedEditingVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the advanced editing command.
        /// </summary>
        public static ICommand AdvancedEditingCommand
        {
            get
            {
                return NullCommand.Default;
            }
        }

        /// <summary>
        /// Gets the open file dialog command of the main view.
        /// </summary>
        public ICommand OpenFileDialogCommand
        {
            get
            {
                return this.MainView.OpenFileDialogCommand;
            }
        }

        /// <summary>
        /// Gets the currently selected items.
        /// </summary>
        public IEnumerable SelectedItems
        {
            get
            {
                return this.Items;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selection is a "single" selection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is single selection]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSingleSelection
        {
            get
            {
                // The selection is always reported as single, even when no project is set.
                return true;
            }
        }


        #region Implementation of ISelectionProvider

        /// <summary>
        /// Gets a value indicating whether this instance is empty selection.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is empty selection; otherwise, <c>false</c>.
        /// </value>
        bool ISelectionProvider.IsEmptySelection
        {
            // Never reported as empty, even when Photobook is null.
            get { return false; }
        }

        /// <summary>
        /// Gets the selection source.
        /// </summary>
        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.Browsing; }
        }

        /// <summary>
        /// Enumerates the items.
        /// </summary>        
        IEnumerable ISelectionProvider.Items
        {
            get
            {
                // Always yields exactly one element, which is null when no project is set.
                yield return this.Photobook;
            }
        }

        /// <summary>
        /// Gets the group description.
        /// </summary>
        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the sort description.
        /// </summary>
        SortDescription? ISelectionProvider.SortDescription
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The event that is raised to notify the host about the selection change.
        /// </summary>
        event EventHandler ISelectionProvider.SelectionChanged
        {
            // The host subscribes through the interface, and its handlers are stored in the
            // private field.
            add { this.selectionChanged += value; }
            remove { this.selectionChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether [item info enabled].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [item info enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsItemInfoEnabled
        {
            get
            {
                return this.Photobook != null;
            }
        }

        /// <summary>
        /// Gets or sets the is item info visible.
        /// </summary>
        public bool IsItemInfoVisible
        {
            get
            {
                // Backed by a dependency property, so values set through bindings or styles are
                // seen here.
                return (bool)GetValue(IsItemInfoVisibleProperty);
            }
            set
            {
                SetValue(IsItemInfoVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets the last view provider that can store and restore a view into the same state like
        /// it has been last left.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                // Without a project there is nothing to key the view on, so no last view is
                // offered.
                if (this.Photobook == null)
                    return null;

                    // The export is fetched from the container on each read, and its Key is set to
                    // this project's SlideshowKey so the stored state belongs to this project.
                    var lastView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Projects.Photobook");
                    lastView.Key = this.Photobook.SlideshowKey;

                    return lastView;
                }
        }
    }
}
