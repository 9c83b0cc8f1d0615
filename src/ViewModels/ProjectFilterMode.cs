/*
 * Filter choices for projects, each tied to a localizable description resource key used for
 * display text.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.Photobook.ViewModels
{
  public enum ProjectFilterMode
  {
    /// <summary>
    /// All reuses a generic media-item filter string rather than a plugin-specific one.
    /// </summary>
    [LocalizableDescription("IDS_MEDIAITEM_FILTERBY_ALL")]
    All = 0,
    [LocalizableDescription("IDS_PHOTOBOOKPLUGIN_PHOTOBOOKS")]
    PhotoBooks = 1,
    [LocalizableDescription("IDS_PHOTOBOOKPLUGIN_CARDS")]
    Cards = 2,
    [LocalizableDescription("IDS_PHOTOBOOKPLUGIN_CALENDARS")]
    Calendars = 3,
  }
}
