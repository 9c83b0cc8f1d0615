// Stand-in for the host application's composition of its UI (Elnolin.Sdk.Composition): taskbar items,
// the factories that make their buttons, balloon tips and menu entries, the containers of menu
// items that a plug-in exports for a menu, and the host's own entries of the projects' menu.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ellemex.Library.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Sdk.Composition
{
	public enum Category
	{
		Unknown,
		Players,
		Region,
	}

	public enum Prio1Placement
	{
		Left,
		Center,
		RightOuter,
	}

	public enum Prio1ButtonType
	{
		Default,
		Play,
	}

	/// <summary>
	/// An item of the host's taskbar.
	/// </summary>
	public interface ITaskbarItem
	{
		Category Category { get; }
	}

	/// <summary>
	/// Metadata of an exported taskbar item.
	/// </summary>
	public interface MetadataView
	{
		IEnumerable<string> ViewModes { get; }
	}

	public class TaskbarItem : ITaskbarItem
	{
		public Category Category { get; set; }

		public Prio1TaskbarItemDescription Prio1 { get; set; }
	}

	/// <summary>
	/// Where and how a taskbar item's button is placed.
	/// </summary>
	public class Prio1TaskbarItemDescription
	{
		public int Priority { get; set; }

		public Prio1Placement Placement { get; set; }

		public double ButtonWidth { get; set; }

		public ButtonFactory Factory { get; set; }

		public IEnumerable<BalloonTipFactory> BalloonTipFactories { get; set; }
	}

	/// <summary>
	/// The icons of a button's states.
	/// </summary>
	public class ButtonIconSet
	{
		public Uri Default { get; set; }

		public Uri Disabled { get; set; }

		public Uri Hover { get; set; }
	}

	/// <summary>
	/// Makes a button with its caption, icon, style and bindings (resolved on the button's DataContext).
	/// </summary>
	public class ButtonFactory
	{
		public string Caption { get; set; }

		public Style Style { get; set; }

		public string AutomationId { get; set; }

		public object ToolTip { get; set; }

		public ButtonIconSet Icons { get; set; }

		public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }

		public virtual ButtonBase Create()
		{
			var button = new Button { ToolTip = ToolTip };
			if (Style != null)
			{
				button.Style = Style;
			}

			var content = new StackPanel { Orientation = Orientation.Horizontal };
			if (Icons != null && Icons.Default != null)
			{
				content.Children.Add(new Image { Source = new BitmapImage(Icons.Default), Stretch = System.Windows.Media.Stretch.None });
			}

			if (Caption != null)
			{
				content.Children.Add(new TextBlock { Text = Caption, Margin = new Thickness(4, 0, 4, 0) });
			}

			button.Content = content;
			AutomationProperties.SetAutomationId(button, AutomationId ?? String.Empty);
			if (Bindings != null)
			{
				foreach (var binding in Bindings)
				{
					button.SetBinding(binding.Key, binding.Value);
				}
			}

			return button;
		}
	}

	/// <summary>
	/// Makes the buttons of the taskbar's first row.
	/// </summary>
	public class Prio1ButtonFactory : ButtonFactory
	{
		public Prio1ButtonFactory()
			: this(Prio1ButtonType.Default)
		{
		}

		public Prio1ButtonFactory(Prio1ButtonType buttonType)
		{
			ButtonType = buttonType;
		}

		public Prio1ButtonType ButtonType { get; private set; }
	}

	/// <summary>
	/// Makes a button that opens the menu whose containers are exported under a menu id.
	/// </summary>
	public class MenuButtonFactory : Prio1ButtonFactory
	{
		public MenuButtonFactory(string menuId)
		{
			MenuId = menuId;
		}

		public string MenuId { get; private set; }

		public override ButtonBase Create()
		{
			var button = base.Create();
			button.Click += (sender, e) =>
			{
				var menu = CompositionItemsContainer.CreateMenu(MenuId);
				menu.PlacementTarget = button;
				menu.DataContext = button.DataContext;
				menu.IsOpen = true;
			};
			return button;
		}
	}

	/// <summary>
	/// Makes a balloon tip shown at a taskbar button.
	/// </summary>
	public class BalloonTipFactory
	{
		public string AutomationId { get; set; }

		public Style Style { get; set; }

		public string Text { get; set; }

		public TextWrapping TextWrapping { get; set; }

		public double TextWidth { get; set; }

		public IDictionary<DependencyProperty, BindingBase> Bindings { get; set; }
	}

	/// <summary>
	/// Builds the host's standard taskbar items.
	/// </summary>
	public static class TaskbarItems
	{
		public static ITaskbarItem BuildCreateNewTaskbarItem(int priority, string menuId)
		{
			return BuildMenuTaskbarItem(priority, menuId, "IDS_CREATE_NEW");
		}

		public static ITaskbarItem BuildCreateMoreTaskbarItem(int priority, string menuId)
		{
			return BuildMenuTaskbarItem(priority, menuId, "IDS_MORE");
		}

		private static ITaskbarItem BuildMenuTaskbarItem(int priority, string menuId, string captionKey)
		{
			return new TaskbarItem
			{
				Prio1 = new Prio1TaskbarItemDescription
				{
					Priority = priority,
					Placement = Prio1Placement.RightOuter,
					Factory = new MenuButtonFactory(menuId)
					{
						AutomationId = menuId,
						Caption = Resources.StringLoader.LoadString(captionKey)
					}
				}
			};
		}
	}

	/// <summary>
	/// The bindings of a menu entry.
	/// </summary>
	public class MenuItemBindings
	{
		public BindingBase Command { get; set; }
	}

	/// <summary>
	/// Makes an entry of a host menu.
	/// </summary>
	public class ContextMenuItemFactory
	{
		public string AutomationId { get; set; }

		public object Header { get; set; }

		public MenuItemBindings Bindings { get; set; }

		public MenuItem Create()
		{
			var menuItem = new MenuItem { Header = Header };
			AutomationProperties.SetAutomationId(menuItem, AutomationId ?? String.Empty);
			if (Bindings != null && Bindings.Command != null)
			{
				menuItem.SetBinding(MenuItem.CommandProperty, Bindings.Command);
			}

			return menuItem;
		}
	}

	/// <summary>
	/// Metadata of an exported menu container.
	/// </summary>
	public interface IMenuContainerMetadata
	{
		string[] MenuId { get; }
	}

	/// <summary>
	/// Holds the entries a plug-in adds to a host menu; the host shows them in the menu whose id the
	/// container is exported under, with the container's data context when it has one.
	/// </summary>
	public class CompositionItemsContainer : ItemsControl
	{
		/// <summary>
		/// A menu with the entries of every container exported under the menu id.
		/// </summary>
		public static ContextMenu CreateMenu(string menuId)
		{
			var menu = new ContextMenu();
			var containers = CompositionHelper.Default.GetExportsOnce<CompositionItemsContainer, IMenuContainerMetadata>()
				.Where(export => export.Metadata.MenuId.Contains(menuId));
			foreach (var container in containers.Select(export => export.Value))
			{
				foreach (var item in container.Items.Cast<object>().ToList())
				{
					container.Items.Remove(item);
					var element = item as FrameworkElement;
					if (element != null && container.DataContext != null)
					{
						element.DataContext = container.DataContext;
					}

					menu.Items.Add(item);
				}
			}

			return menu;
		}
	}

	/// <summary>
	/// The host's entries of the projects' "More" menu: rename and delete, with the commands of the
	/// view shown.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMenuContainer("MenuButtonProjects.More")]
	public class ProjectsMoreMenuItems : CompositionItemsContainer
	{
		public ProjectsMoreMenuItems()
		{
			var rename = new MenuItem { Header = Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RENAME") };
			rename.SetBinding(MenuItem.CommandProperty, "RenameCommand");
			var delete = new MenuItem();
			delete.SetBinding(HeaderedItemsControl.HeaderProperty, "DeleteMenuItemText");
			delete.SetBinding(MenuItem.CommandProperty, "DeleteCommand");
			Items.Add(rename);
			Items.Add(delete);
		}
	}
}
