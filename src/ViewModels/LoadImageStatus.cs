/*
 * Result codes for loading an image; Error is the only negative value.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
  internal enum LoadImageStatus
  {
    Error = -1,
    Success = 0,
    LoadAsync = 1,
  }
}
