/*
 * Shows one photobook as a sidebar entry, with its icon taken from the photobook's product, its
 * title bound to the photobook's Name, and deletion routed to the photobook's DeleteCommand. The
 * icon lookup runs inside the base constructor call, so a null view model fails there first.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Views;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    public class PhotobookSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.Item.Photobook";

        public PhotobookSidebarItem(PhotobookViewModel viewModel)
            : base(GetViewModelIcon(viewModel), "Photobook.Details", viewModel)
        {
            // The binding keeps the sidebar title in step with later changes to Name, not just its
            // value at construction.
            BindingOperations.SetBinding(this, SidebarTitleProperty, new Binding("Name"){ Source = viewModel});
            ContextMenu = new PhotobookSidebarItemContextMenu();
        }

        public override void DeleteAction()
        {
            var photobook = ItemContext as PhotobookViewModel;
            // If the context is not a photobook, deleting does nothing.
            if (photobook == null) return;

            // The guard skips deletion when the command reports it cannot run.
            if (photobook.DeleteCommand.CanExecute(null))
                photobook.DeleteCommand.Execute(null);
        }

        public override string AutomationId
        {
            get { return AutomationIdString; }
        }

        /// <summary>
        /// This is static because it runs in the base initializer, before the instance exists.
        /// </summary>
        private static string GetViewModelIcon(PhotobookViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");

            return viewModel.Product.GetIconPath();
        }
    }
}
