/*
 * Fills the general-info inspector section for photo, video and music items, but only when the
 * passed items include photobook view models. Inspect keeps just the photobooks, clears the shared
 * ItemsInfo list and branches. A single photobook gets its name, type, both dates and page count.
 * Several photobooks get a count line and the earliest-to-latest span for each kind of date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportItemInfoInspectorExtension("GeneralInfo", MediaKindExtension.Photo)]
    [ExportItemInfoInspectorExtension("GeneralInfo", MediaKindExtension.Video)]
    [ExportItemInfoInspectorExtension("GeneralInfo", MediaKindExtension.Music)]
    public sealed class PhotobookInfoInspector : ItemInfoInspector
    {
        public override bool Inspect(IEnumerable items)
        {
            // Returning false here leaves ItemsInfo untouched, so the panel keeps its earlier
            // content.
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Other item kinds are dropped, so three photos plus two photobooks are inspected as
            // two photobooks.
            var photobooks = items.OfType<PhotobookViewModel>();
            if (photobooks.IsNullOrEmpty())
            {
                return false;
            }

            this.ItemsInfo.Clear();
            // Skip(1).Any() tells one photobook from several without counting the whole sequence.
            if (photobooks.Skip(1).Any())
            {
                this.InspectPhotobooks(photobooks);
            }
            else
            {
                this.InspectPhotobook(photobooks.FirstOrDefault());
            }

            return true;
        }

        private void InspectPhotobook(PhotobookViewModel photobook)
        {
            AddItemInfo(this.ItemsInfo, Strings.IDS_NAME, photobook.Name);
            AddItemInfo(this.ItemsInfo, Strings.IDS_TYPE, Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCT);
            AddItemInfo(this.ItemsInfo, Strings.IDS_CREATION_TIME, photobook.CreationDate.ToString(CultureInfo.CurrentCulture));
            AddItemInfo(this.ItemsInfo, Strings.IDS_MODIFICATION_DATE, photobook.ModificationDate.ToString(CultureInfo.CurrentCulture));
            // A null or empty page string is shown as "0".
            AddItemInfo(this.ItemsInfo, Resources.Strings.IDS_PHOTOBOOKPLUGIN_NUMBER_OF_PAGES, string.IsNullOrEmpty(photobook.PagesString) ? "0" : photobook.PagesString);
        }

        private void InspectPhotobooks(IEnumerable<PhotobookViewModel> photobooks)
        {
            var selectedString = string.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOBOOK_SELECTED, photobooks.Count());
            AddItemInfo(this.ItemsInfo, selectedString);
            AddItemInfo(this.ItemsInfo);
            AddItemInfo(this.ItemsInfo, Strings.IDS_TYPE, Resources.Strings.IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCT);

            // Pass 0 scans creation dates and pass 1 modification dates, so each pass adds one
            // row, creation first.
            for (int pass = 0; pass < 2; pass++)
            {
                // The extreme seeds let the first photobook set both bounds.
                DateTime startDate = DateTime.MaxValue;
                DateTime endDate = DateTime.MinValue;
                foreach (PhotobookViewModel photobook in photobooks)
                {
                    DateTime date = pass == 0 ? photobook.CreationDate : photobook.ModificationDate;
                    if (startDate > date)
                    {
                        startDate = date;
                    }

                    if (endDate < date)
                    {
                        endDate = date;
                    }
                }

                // Only the gap is checked, not calendar days: books from 23:00 Monday and 01:00
                // Tuesday are 2 hours apart and show only Monday's date.
                if ((endDate - startDate).TotalDays < 1)
                {
                    // Single day
                    AddItemInfo(this.ItemsInfo, pass == 0 ? Strings.IDS_CREATION_TIME : Strings.IDS_MODIFICATION_DATE, startDate.ToShortDateString());
                }
                else
                {
                    // Date difference
                    AddItemInfo(this.ItemsInfo, pass == 0 ? Strings.IDS_CREATION_TIME : Strings.IDS_MODIFICATION_DATE, startDate.ToShortDateString() + " - " + endDate.ToShortDateString());
                }
            }
        }
    }
}
