namespace Elnolin.Plugins.Photobook.Models
{
	using System;

	/// <summary>
	///     Represents the usage of a photo.
	/// </summary>
	[Flags]
	internal enum PhotoUsages
	{
		/// <summary>
		///     Photo is part of the photobook.
		/// </summary>
		/// <remarks>
		///     To be exact: Photo is part of the model.
		/// </remarks>
		PartOfBook = 0,

		/// <summary>
		///     Photo is part of the photo selection.
		/// </summary>
		PhotoSelection = 1 << 28,

		/// <summary>
		///		Photo is in the asset basket, but it is not part of the Photo selection.
		/// </summary>
		InAssetBasketOnly = 1 << 29,

		/// <summary>
		///		Photo was added to the project by a task button, outside the editor.
		/// </summary>
		TaskButton = 1 << 30,

		/// <summary>
		///     Mask to get/filter the photo usage.
		/// </summary>
		UsageMask = 7 << 28,

		/// <summary>
		///     Mask of the usage whose photos are not loaded as the project's photos.
		/// </summary>
		Mask = InAssetBasketOnly,

		/// <summary>
		///     Mask to get/filter the page index and the photo position.
		/// </summary>
		PositionMask = PhotoSelection - 1
	}
}
