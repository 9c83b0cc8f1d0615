/*
 * Declares the photo products category under "Sidebar.Library". Its identifier is the same string
 * that the photobook provider and the "all" entry name in their export attributes.
 */
using System.Windows.Controls;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.Views;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportSidebarItem("Sidebar.Library", PhotobookSidebarValues.PhotoproductsCategoryPriority)]
    public class PhotoproductProjectsSidebarCategory : SidebarCategory
    {
        /// <summary>
        /// This value must stay equal to the literal "SidebarCategory.PhotoProducts" used in those
        /// export attributes, or they will not refer to this category.
        /// </summary>
        public const string CategoryId = "SidebarCategory.PhotoProducts";
        public const string AutomationIdString = "Sidebar.Photoproducts";

        public PhotoproductProjectsSidebarCategory()
            : base(CategoryId, Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS)
        {
            ContextMenu = new ProjectsSidebarCategoryContextMenu();
        }
        public override string AutomationId { get { return AutomationIdString; } }
    }

}
