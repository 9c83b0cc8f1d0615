/*
 * Fills the "Orders" inspector section for photo, video and music items, but only when exactly one
 * photobook is among the passed items.
 */
using System.Collections;
using System.Linq;

using Ellemex.Library.Extensions;

using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportItemInfoInspectorExtension("Orders", MediaKindExtension.Photo)]
    [ExportItemInfoInspectorExtension("Orders", MediaKindExtension.Video)]
    [ExportItemInfoInspectorExtension("Orders", MediaKindExtension.Music)]
    public sealed class PhotobookOrderInfoInspector : ItemInfoInspector
    {
        public override bool Inspect(IEnumerable items)
        {
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Other item kinds are filtered out, so one photobook selected together with photos
            // still counts as a single photobook.
            var photobooks = items.OfType<PhotobookViewModel>();
            if (photobooks.IsNullOrEmpty())
            {
                return false;
            }

            // Clearing comes before the multi-selection check, so two selected photobooks leave
            // the section empty and the method returns false.
            this.ItemsInfo.Clear();
            if (photobooks.Skip(1).Any())
            {
                return false;
            }

            this.InspectPhotobook();

            return true;
        }

        private void InspectPhotobook()
        {
            AddItemInfo(this.ItemsInfo, Resources.Strings.IDS_PHOTOBOOKPLUGIN_PREVIOUS_ORDERS, "NOT Implemented");
            AddItemInfo(this.ItemsInfo, Resources.Strings.IDS_PHOTOBOOKPLUGIN_SHIPPING_COSTS, "NOT Implemented");
            AddItemInfo(this.ItemsInfo, Resources.Strings.IDS_PHOTOBOOKPLUGIN_TOTAL_PRIZE, "NOT Implemented");
            AddItemInfo(this.ItemsInfo, Resources.Strings.IDS_PHOTOBOOKPLUGIN_DELIVERY_TIME, "NOT Implemented");
        }
    }
}
