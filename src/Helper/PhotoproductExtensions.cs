/*
 * Maps each Photoproduct value to localized display strings and to a 16-pixel icon resource path.
 * The strings cover the singular name, the plural group name, and the titles of the creation,
 * editing and order views. Each string method handles Photobook, GreetingCard and Calendar. Any
 * other value triggers Trace.Fail and then returns a generic photo-product string, so callers
 * still get text. GetIconPath throws for an unknown value instead. A new product value has to be
 * added to all six switches, or it falls into these defaults.
 */
using Elnolin.Plugins.Photobook.Models;
using System;
using System.Diagnostics;

namespace Elnolin.Plugins.Photobook.Helper
{
    /// <summary>
    /// C# Extensions for photoproduct operations.
    /// </summary>
    public static class PhotoproductExtensions
    {
        /// <summary>
        /// Singular display name of the product, for example the calendar string for Calendar.
        /// </summary>
        public static string GetLocalizedName(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOK;
                case Photoproduct.GreetingCard:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CARD;
                case Photoproduct.Calendar:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CALENDAR;
                // Trace.Fail reports through the trace listeners. Execution can then continue to
                // the generic fallback below.
                default:
                    Trace.Fail("Unknown photo product.");
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCT;
            }
        }

        /// <summary>
        /// Plural name, used when products of one kind are shown as a group.
        /// </summary>
        public static string GetLocalizedGroupName(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOKS;
                case Photoproduct.GreetingCard:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CARDS;
                case Photoproduct.Calendar:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CALENDARS;
                default:
                    Trace.Fail("Unknown photo product.");
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS;
            }
        }

        /// <summary>
        /// Title of the view where a new product of this kind is created.
        /// </summary>
        public static string GetCreationViewTitle(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOBOOK;
                case Photoproduct.GreetingCard:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CARD;
                case Photoproduct.Calendar:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CALENDAR;
                default:
                    Trace.Fail("Unknown photo product.");
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOPRODUCT;
            }
        }

        /// <summary>
        /// Title of the view where an existing product is edited.
        /// </summary>
        public static string GetEditingViewTitle(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOBOOK;
                case Photoproduct.GreetingCard:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CARD;
                case Photoproduct.Calendar:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CALENDAR;
                default:
                    Trace.Fail("Unknown photo product.");
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOPRODUCT;
            }
        }

        /// <summary>
        /// Title of the view where the product is ordered.
        /// </summary>
        public static string GetOrderViewTitle(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Photobook:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOBOOK;
                case Photoproduct.GreetingCard:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CARD;
                case Photoproduct.Calendar:
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CALENDAR;
                default:
                    Trace.Fail("Unknown photo product.");
                    return Resources.Strings.IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOPRODUCT;
            }
        }

        /// <summary>
        /// Returns a WPF pack URI string for an icon resource in the Photobook assembly, one per
        /// product.
        /// </summary>
        public static string GetIconPath(this Photoproduct product)
        {
            switch (product)
            {
                case Photoproduct.Calendar:
                    return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_calendar_16.png";
                case Photoproduct.GreetingCard:
                    return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_greeting_card_16.png";
                case Photoproduct.Photobook:
                    return "pack://application:,,,/Photobook;Component/Resources/Icons/icon_photobook_cover_16.png";
                default:
                    // Unlike the string methods, an unknown product throws here rather than
                    // falling back.
                    throw new InvalidOperationException("Unsuppored photo product: " + product);
            }
        }
    }
}
