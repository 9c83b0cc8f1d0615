// Stand-in for the host application's contracts with a plug-in's view models (Elnolin.Sdk.Interfaces).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Interfaces
{
	/// <summary>
	/// A view model that lists projects of some kinds and works on a selection of them.
	/// </summary>
	public interface IItemsViewModel
	{
		IList Items { get; }

		Type ItemType { get; }

		void SetSelectedItems(IEnumerable items);

		void DefaultAction(IList items);

		void Delete(IList items);

		bool CanEdit(IList items);

		void Edit(IList items);

		bool CanPlay(IList items);

		void Play(IList items);

		bool CanOrder(IList items);

		void Order(IList items);

		bool CanSaveAs(IList items);

		void SaveAs(IList items);

		bool CanShare(IList items);

		void Share(IList items);

		bool CanRename(IList items);

		void Rename(IList items);
	}

	/// <summary>
	/// Offers to create new projects of some kinds.
	/// </summary>
	public interface ICreateNewProjectProvider
	{
		IEnumerable<MediaKindExtension> MediaKinds { get; }

		ICommand GetCreateNewCommand(MediaKindExtension mediaKind);

		IGroupableItem GetGroupableItem(MediaKindExtension mediaKind);
	}

	/// <summary>
	/// An item that tells the group it is shown in.
	/// </summary>
	public interface IGroupableItem
	{
		object GroupNameFromItem(int level, CultureInfo culture);

		string ImageSourceFromItem(int level, CultureInfo culture);
	}

	public interface IProjectInfoProvider
	{
		MediaKindExtension MediaKindExtension { get; }
	}

	public interface INamedItem
	{
		string Name { get; }
	}

	/// <summary>
	/// A target of the host's "Add to" menus.
	/// </summary>
	public interface IAddToApplicable
	{
		bool CanApplyAddTo { get; }
	}

	public interface IItemsProvider
	{
		IList Items { get; }
	}

	public interface IItemInfoSupportingViewModel
	{
		bool IsItemInfoEnabled { get; }

		bool IsItemInfoVisible { get; set; }
	}

	public interface IBrowsingExtension
	{
		void BeginHandleSearchRequest(ISearchViewModel sender);
	}

	/// <summary>
	/// The photo-products plug-in, as other parts of the application see it.
	/// </summary>
	public interface IPhotobook
	{
	}
}
