/*
 * Prepares and runs the dialog that creates a new photo product. It reads the existing photobook
 * names from the local library, fetches the supported regions and chooses a default region. It
 * then proposes a unique name from the first picture's event name, or from the product's
 * description. The dialog is shown again and again until the user cancels or enters an unused
 * name. Null is returned when no regions are available, when the store region is unsupported, or
 * when the user cancels.
 */
using Ellemex.MediaLibrary;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.Photobook.Helper
{
    static class PhotobookCreationHelpers
    {
        /// <summary>
        /// Shows photobook creation dialog on the screen.
        /// </summary>
        /// <param name="pictures">Photos placed in a photobook.</param>
        /// <param name="photoproduct">The product type, aka Photo Book/Greeting Card</param>
        /// <param name="workflowType">Instant Workflow/Customized Workflow</param>
        /// <returns>Cal to photobook creation parameter gathering dialog.</returns>
        public static PhotobookCreationInfo ShowPhotobookCreationDialog(IEnumerable<LibraryItemViewModel> pictures, Photoproduct photoproduct, PhotoproductWorkflowType workflowType)
        {
            var creationInfo = new PhotobookCreationInfo
            {
                Photoproduct = photoproduct,
                IsInstantWorkflow = workflowType == PhotoproductWorkflowType.Instant
            };
            // Read once and used both to generate the default name and to reject duplicates in the
            // dialog loop.
            var existingPhotobookNames = GetExistingPhotobookNames();
            var regions = CountryHelpers.GetSupportedCountries();
            var appRegionInfo = CountryHelpers.GetApplicationStoreRegionOrDefault();
            //Notify the User about the Timeout if the server call failed
            if (!regions.Any())
            {
                var errorMessage = Strings.IDS_PHOTOBOOKPLUGIN_SERVER_TEMPORARY_NOT_REACHABLE;
                Trace.TraceError("The list of supported regions is empty or the server was not reachable. Showing to the user " + errorMessage);
                UXMessageBox.Show(errorMessage);
                return null;
            }
            //Set available country/region as default, previously chosen or windows default
            if (appRegionInfo != null)
            {
                if (regions.Contains(appRegionInfo))
                {
                    creationInfo.Region = appRegionInfo;
                    creationInfo.IsRegionReadOnly = true;
                }    
                else
                {
                    var countryNotSupported = Strings.IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_COUNTRY_NOT_SUPPORTED.Replace("[NAME]", appRegionInfo.DisplayName);
                    UXMessageBox.Show(countryNotSupported);
                    return null;
                }
            }
            else
            {
                var region = CountryHelpers.GetPersistedRegionOrDefault();
                if (region != null && regions.Contains(region))
                {
                    creationInfo.IsRegionReadOnly = true;
                    creationInfo.Region = region;
                }
                else
                {
                    // The Windows default is not checked against the supported regions and stays
                    // editable.
                    creationInfo.Region = CountryHelpers.GetWindowsDefaultRegion();
                }
            }
          

            // Only the first picture's event name is used. With no pictures this is null, and the
            // name falls back to the product description.
            var firstEventName = pictures.Select(item => item.EventName).FirstOrDefault();
            creationInfo.Name = GeneratePhotoproductName(photoproduct, firstEventName, existingPhotobookNames);

            return ShowCreationDialog(existingPhotobookNames, regions, creationInfo);
        }

        private static IEnumerable<string> GetExistingPhotobookNames()
        {
            // Invoke returns the set built by the delegate. The HashSet removes duplicate names
            // and makes later Contains checks fast.
            return MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var result = from item in mediaLibrary.Entities.Slideshow
                             where item.Kind == PhotobookViewModel.SlideshowKindPhotobook
                             select item.Name;

                return new HashSet<string>(result);
            }, DispatcherPriority.Normal);
        }
        
        private static PhotobookCreationInfo ShowCreationDialog(IEnumerable<String> existingPhotobookNames, IEnumerable<ExtendedRegionInfo> regions, PhotobookCreationInfo defaults)
        {
            PhotobookCreationInfo result;

            // The same defaults object is passed on every pass.
            while (true)
            {
                result = PhotobookCreationDialog.Show(
                    PhotobookCreationDialogStrings.Create(defaults.Photoproduct),
                    regions,
                    defaults);

                // Null means the user cancelled. A name that already exists shows a message and
                // reopens the dialog.
                if (result == null || !ShowNameExistingDialog(result.Name, existingPhotobookNames))
                {
                    break;
                }
            }

            return result;
        }
        
        static bool ShowNameExistingDialog(string name, IEnumerable<string> existingPhotobookNames)
        {
            // Uses the set's default string comparison, which is case-sensitive.
            bool nameExists = existingPhotobookNames.Contains(name);

            if (nameExists)
            {
                UXMessageBox.Show(Strings.IDS_PHOTOBOOKPLUGIN_NAMEEXISTS);
            }

            return nameExists;
        }
        
        /// <summary>
        /// Example: prefix "Summer" with existing {"Summer", "Summer 1"} tries "Summer", then
        /// "Summer 1", and returns "Summer 2". A blank prefix is replaced by the product
        /// description D, and the first candidate is "D 1", never plain D.
        /// </summary>
        private static string GeneratePhotoproductName(Photoproduct photoproduct, string newNamePrefix, IEnumerable<string> existingNames)
        {
            string newName = newNamePrefix;
            int index = 0;

            while (true)
            {
                LocalizableDescriptionAttribute descriptionAttribute;
                if (String.IsNullOrWhiteSpace(newName))
                {
                    if (EnumAttributeHelper.TryGetAttribute(photoproduct, out descriptionAttribute))
                    {
                        newNamePrefix = descriptionAttribute.Description;
                    }
                    else
                    {
                        // If execution continues, the prefix stays blank and the candidates become
                        // " 1", " 2" and so on, which are not whitespace and are then checked.
                        Trace.Fail("Photo product has no localizable description!");
                    }
                }
                else
                {
                    if (!existingNames.Contains(newName))
                    {
                        return newName;
                    }
                }

                // Pre-increment, so numbering starts at 1.
                newName = newNamePrefix + " " + ++index;
            }
        }
    }
}
