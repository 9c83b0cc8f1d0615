/*
 * String keys and priority numbers for the photo-products sidebar category and its create-new
 * context menu entry.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
  public static class PhotobookSidebarValues
  {
    public const string PhotoproductsSidebarCategory =
      "SidebarCategory.PhotoProducts";
    public const int PhotoproductsCategoryPriority = 4400;
    public const string PhotoproductsCreateNew =
      "SidebarContextMenuId.PhotoproductsCreateNew";
    public const int PhotoproductsAllPriority = 4410;
  }
}
