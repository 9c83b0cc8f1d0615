// Stand-in for the host application's export attributes (Elnolin.Sdk.Attributes): MEF exports with
// the metadata the host reads to place a plug-in's parts.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Attributes
{
	/// <summary>
	/// Exports a view model for a view mode of the main view.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ExportViewModelAttribute : ExportAttribute
	{
		public ExportViewModelAttribute(string viewMode)
			: base(typeof(MainViewModelBase))
		{
			ViewMode = viewMode;
		}

		public string ViewMode { get; private set; }
	}

	/// <summary>
	/// Exports the view the main view shows for a view mode.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ExportViewAttribute : ExportAttribute
	{
		public ExportViewAttribute(string viewMode)
			: base(typeof(FrameworkElement))
		{
			ViewMode = viewMode;
		}

		public string ViewMode { get; private set; }
	}

	/// <summary>
	/// Exports an item of the sidebar, under its parent's id.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExportSidebarItemAttribute : ExportAttribute
	{
		public ExportSidebarItemAttribute(string parentId, int priority)
			: base(typeof(SidebarItem))
		{
			ParentId = parentId;
			Priority = priority;
		}

		public string ParentId { get; private set; }

		public int Priority { get; private set; }
	}

	/// <summary>
	/// Exports the items of a sidebar category.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExportSidebarItemsProviderAttribute : ExportAttribute
	{
		public ExportSidebarItemsProviderAttribute(string categoryId)
			: base(typeof(IItemsProvider))
		{
			CategoryId = categoryId;
		}

		public string CategoryId { get; private set; }
	}

	/// <summary>
	/// Exports a taskbar item for a view mode.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public sealed class ExportTaskbarItemAttribute : ExportAttribute
	{
		public ExportTaskbarItemAttribute(string viewMode)
			: base(typeof(ITaskbarItem))
		{
			ViewModes = viewMode;
		}

		public string ViewModes { get; private set; }
	}

	/// <summary>
	/// Exports the items of a menu.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ExportMenuContainerAttribute : ExportAttribute
	{
		public ExportMenuContainerAttribute(string menuId)
			: base(typeof(CompositionItemsContainer))
		{
			MenuId = menuId;
		}

		public string MenuId { get; private set; }
	}

	/// <summary>
	/// Exports an entry of the help menu.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExportHelpMenuItemAttribute : ExportAttribute
	{
		public ExportHelpMenuItemAttribute(int group, int order)
			: base(typeof(ContextMenuItemFactory))
		{
		}
	}

	/// <summary>
	/// Exports a section of the item info panel for a kind of item.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ExportItemInfoInspectorExtensionAttribute : ExportAttribute
	{
		public ExportItemInfoInspectorExtensionAttribute(string section, MediaKindExtension mediaKind)
			: base(typeof(ItemInfoInspector))
		{
		}
	}

	/// <summary>
	/// Exports a method that makes a named command for a selection.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ExportCommandCreatorAttribute : ExportAttribute
	{
		public ExportCommandCreatorAttribute(string commandName)
			: base(commandName, typeof(Func<ISelectionProvider, System.Windows.Input.ICommand>))
		{
		}
	}

	/// <summary>
	/// Exports a view model that lists projects of the given kinds.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExportProjectItemsProviderAttribute : ExportAttribute, IExportProjectItemsMetadata
	{
		public ExportProjectItemsProviderAttribute(double priority, MediaKindExtension[] mediaKindExtensions)
			: base(typeof(IItemsViewModel))
		{
			Priority = priority;
			MediaKindExtensions = mediaKindExtensions;
		}

		public double Priority { get; private set; }

		public IEnumerable<MediaKindExtension> MediaKindExtensions { get; private set; }
	}

	public interface IExportProjectItemsMetadata
	{
		double Priority { get; }

		IEnumerable<MediaKindExtension> MediaKindExtensions { get; }
	}

	/// <summary>
	/// Names the properties a property is computed from, so it is reported changed with them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class PropertyDependencyAttribute : Attribute
	{
		public PropertyDependencyAttribute(params string[] propertyNames)
		{
			PropertyNames = propertyNames;
		}

		public string[] PropertyNames { get; private set; }
	}
}
