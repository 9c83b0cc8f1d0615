/*
 * Adds the "all photo products" entry to the photo products category and marks it as the
 * category's main entry. Its count comes from ProjectBrowsingViewModel through a binding. Clicking
 * it switches the main view to "Photobook.Browsing".
 */
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.Views;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportSidebarItem("SidebarCategory.PhotoProducts", PhotobookSidebarValues.PhotoproductsAllPriority)]
    public class PhotoproductsAllSidebarItem : SidebarItem
    {
        public const string AutomationIdString = "Sidebar.PhotoproductsAll";

        [ImportingConstructor]
        public PhotoproductsAllSidebarItem(ProjectBrowsingViewModel projectBrowsingViewModel)
            : base(null, new ViewModelProxy("Photobook.Browsing"))
        {
            if (projectBrowsingViewModel == null)
                throw new System.ArgumentNullException("projectBrowsingViewModel");
            SidebarTitle = Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS_ALL;
            ContextMenu = new ProjectsAllSidebarItemContextMenu();

            // The binding copies ItemsCount from the browsing view model into the dependency
            // property, so later changes reach the sidebar.
            BindingOperations.SetBinding(this, ItemsCountProperty, new Binding("ItemsCount") { Source = projectBrowsingViewModel });
        }

        public override bool IsMainEntry
        {
            get { return true; }
        }
        public override string AutomationId
        {
            get 
            {
                // This needs Parent to be set; an entry that is first among its siblings yields
                // "Sidebar.PhotoproductsAll.0", and an entry missing from Parent.Items yields
                // index -1.
                var siblingIndex = Parent.Items.IndexOf(this);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}",AutomationIdString,  siblingIndex );
            }
        }

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        /// <summary>
        /// The property is registered without metadata, so it reads 0 until the binding supplies a
        /// value.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty = DependencyProperty.Register("ItemsCount", typeof(int), typeof(PhotoproductsAllSidebarItem));

        public override void OnClick()
        {
            // When the main view is already in "Photobook.Browsing", the click leaves it as it is.
            if (MainView.ViewMode != "Photobook.Browsing") MainView.TrySelectView(ViewMode);
        }
    }
}
