/*
 * Menu button identifiers; CreateNewButton resolves to "Photobook.MenuButtonId.CreateNew" at
 * compile time.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
  public static class PhotobookMenuButtonId
  {
    private const string baseName = "Photobook.MenuButtonId.";
    public const string CreateNewButton = baseName + "CreateNew";
  }
}
