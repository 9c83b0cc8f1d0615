/*
 * Product kinds a project can be. Each member's attribute names the string resource key used for
 * its description.
 */
namespace Elnolin.Plugins.Photobook.Models
{
    public enum Photoproduct
	{
        [Elnolin.Sdk.Helper.LocalizableDescription("IDS_PHOTOBOOKPLUGIN_PHOTOBOOK")]
        Photobook,

        [Elnolin.Sdk.Helper.LocalizableDescription("IDS_PHOTOBOOKPLUGIN_CALENDAR")]
        Calendar,

        [Elnolin.Sdk.Helper.LocalizableDescription("IDS_PHOTOBOOKPLUGIN_CARD")]
        GreetingCard
	}
}
