/*
 * Chooses the prompt, auto-save note and title texts for the creation dialog by product kind.
 * Photobook, Calendar and GreetingCard each map to their own resources. Only the factory can build
 * an instance, since the constructor is private.
 */
namespace Elnolin.Plugins.Photobook.Controls
{
	using System.Diagnostics;
	using Elnolin.Plugins.Photobook.Models;
	using Elnolin.Plugins.Photobook.Resources;

	internal class PhotobookCreationDialogStrings
	{
		private PhotobookCreationDialogStrings() { }

		public string EnterName { get; private set; }
		public string AutoSaveInfo { get; private set; }
		public string NewPhotobook { get; private set; }

		/// <summary>
		/// Each call returns a new instance filled from the current resource strings. Unknown
		/// values still get a usable set, so the dialog can open for any product kind.
		/// </summary>
		public static PhotobookCreationDialogStrings Create(Photoproduct photoproduct)
		{
			switch (photoproduct)
			{
				case Photoproduct.Photobook:
					return new PhotobookCreationDialogStrings()
					{
						EnterName = Strings.IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOBOOK,
						AutoSaveInfo = Strings.IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOBOOK,
						NewPhotobook = Strings.IDS_PHOTOBOOKPLUGIN_NEW_PHOTOBOOK,
					};


				case Photoproduct.Calendar:
					return new PhotobookCreationDialogStrings()
					{
						EnterName = Strings.IDS_PHOTOBOOKPLUGIN_ENTERNAME_CALENDAR,
						AutoSaveInfo = Strings.IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CALENDAR,
						NewPhotobook = Strings.IDS_PHOTOBOOKPLUGIN_NEW_CALENDAR,
					};

				case Photoproduct.GreetingCard:
					return new PhotobookCreationDialogStrings()
					{
						EnterName = Strings.IDS_PHOTOBOOKPLUGIN_ENTERNAME_CARD,
						AutoSaveInfo = Strings.IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CARD,
						NewPhotobook = Strings.IDS_PHOTOBOOKPLUGIN_NEW_CARD,
					};

				default:
					// Reports the unexpected value to trace listeners, then falls through to
					// generic photo-product texts.
					Trace.Fail("Unknown photo product.");
					return new PhotobookCreationDialogStrings()
					{
						EnterName = Strings.IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOPRODUCT,
						AutoSaveInfo = Strings.IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOPRODUCT,
						NewPhotobook = Strings.IDS_PHOTOBOOKPLUGIN_NEW_PHOTOPRODUCT,				
					};
			}
		}
	}

}
