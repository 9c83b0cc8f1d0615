/*
 * Provides the sidebar items for the "SidebarCategory.PhotoProducts" category by mapping the
 * browsing view model's Items one-to-one into PhotobookSidebarItem instances, one per photobook.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using Ellemex.Library;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportSidebarItemsProvider("SidebarCategory.PhotoProducts")]
    public class PhotobookSidebarItemsProvider : IItemsProvider
    {
        private readonly ObservableWrappedCollection<PhotobookViewModel, SidebarItem> internalItems;

        [ImportingConstructor]
        public PhotobookSidebarItemsProvider(PhotobookBrowsingViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");

            // The factory lambda wraps each PhotobookViewModel from viewModel.Items in its own
            // PhotobookSidebarItem.
            internalItems = new ObservableWrappedCollection<PhotobookViewModel, SidebarItem>(
                viewModel.Items,
                item => new PhotobookSidebarItem(item));
        }

        /// <summary>
        /// Because this is an explicit interface implementation, the items can only be reached
        /// through an IItemsProvider reference.
        /// </summary>
        IList IItemsProvider.Items
        {
            get { return internalItems; }
        }
    }
}
