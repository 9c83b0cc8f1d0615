// The start: a short host that does the host application's part and no more. It composes the
// plug-in with the host stand-ins, starts the plug-in's entry points and shows a main window with the
// sidebar, the help menu, the view bar (back, search, zoom), the taskbar of the current view, the view
// itself and the item info pane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Photobook.Example
{
	public static class Program
	{
		private static CompositionContainer container;
		private static MainViewModel mainView;
		private static readonly ContentControl ViewHost = new ContentControl();
		private static readonly ToolBar Taskbar = new ToolBar();
		private static readonly ToolBar ViewBar = new ToolBar { IsEnabled = false };
		private static readonly StackPanel ItemInfoPane = new StackPanel { Width = 240, Margin = new Thickness(8) };

		[STAThread]
		public static void Main()
		{
			var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
			application.Resources["Nero.Global.ApplicationId"] = "MediaHub";
			application.Resources["Nero.Global.Version"] = typeof(Program).Assembly.GetName().Version.ToString();
			application.Resources["GuidedWorkflowBalloonTipStyle"] = new Style(typeof(ContentControl));
			application.Resources["Prio1ButtonStyle"] = new Style(typeof(Button));

			container = new CompositionContainer(new AggregateCatalog(
				new AssemblyCatalog(typeof(Elnolin.Plugins.Photobook.Models.Photoproduct).Assembly),
				new AssemblyCatalog(typeof(CompositionHelper).Assembly)));
			CompositionHelper.Default.Container = container;
			ImportPhotos();

			mainView = (MainViewModel)container.GetExportedValue<IMainViewModel>();
			mainView.ViewModeChanged += (sender, e) => ShowCurrentView();

			var window = new Window { Title = "Photobook example", Width = 1200, Height = 800 };
			application.MainWindow = window;
			window.Content = CreateLayout();
			window.Show();

			foreach (var entryPoint in container.GetExportedValues<IEntryPoint>())
			{
				entryPoint.Start();
			}

			window.Closed += (sender, e) => mainView.SaveLastView();
			LastViewStore.Restore("Photobook.Browsing");

			application.Run();
		}

		/// <summary>
		/// Adds the JPEG photos of the configured folder (else the user's pictures) to the library.
		/// </summary>
		private static void ImportPhotos()
		{
			string folder = ConfigurationManager.AppSettings["ExamplePhotosFolder"];
			if (String.IsNullOrEmpty(folder))
			{
				folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			}

			if (!Directory.Exists(folder))
			{
				return;
			}

			MediaLibraries.LocalLibrary.Invoke(library =>
			{
				foreach (var path in Directory.GetFiles(folder, "*.jpg"))
				{
					using (var image = System.Drawing.Image.FromFile(path))
					{
						library.Import(path, MediaKind.Image, image.Width, image.Height);
					}
				}
			});
		}

		private static UIElement CreateLayout()
		{
			var help = new MenuItem { Header = "Help" };
			foreach (var factory in container.GetExportedValues<ContextMenuItemFactory>())
			{
				help.Items.Add(factory.Create());
			}

			var sidebar = new TreeView { Width = 240 };
			foreach (var item in SidebarComposer.Compose(container, "Sidebar.Library"))
			{
				sidebar.Items.Add(CreateSidebarEntry(item));
			}

			var back = new Button { Content = "Back" };
			back.SetBinding(UIElement.IsEnabledProperty, "IsBackNavigationSupported");
			back.Click += (sender, e) => mainView.CurrentViewModel.GoBack();
			var search = new TextBox { Width = 200 };
			search.TextChanged += (sender, e) => mainView.CurrentViewModel.Search(search.Text);
			var zoom = new Slider { Width = 120, Minimum = 50, Maximum = 400 };
			zoom.SetBinding(RangeBase.ValueProperty, "ThumbnailSize");
			ViewBar.Items.Add(back);
			ViewBar.Items.Add(new Label { Content = "Search" });
			ViewBar.Items.Add(search);
			ViewBar.Items.Add(new Label { Content = "Zoom" });
			ViewBar.Items.Add(zoom);

			var layout = new DockPanel();
			var menu = new Menu { Items = { help } };
			DockPanel.SetDock(menu, Dock.Top);
			DockPanel.SetDock(ViewBar, Dock.Top);
			DockPanel.SetDock(Taskbar, Dock.Bottom);
			DockPanel.SetDock(sidebar, Dock.Left);
			DockPanel.SetDock(ItemInfoPane, Dock.Right);
			layout.Children.Add(menu);
			layout.Children.Add(ViewBar);
			layout.Children.Add(Taskbar);
			layout.Children.Add(sidebar);
			layout.Children.Add(ItemInfoPane);
			layout.Children.Add(ViewHost);
			return layout;
		}

		private static TreeViewItem CreateSidebarEntry(SidebarItem item)
		{
			var entry = new TreeViewItem { DataContext = item, ContextMenu = item.ContextMenu, IsExpanded = true };
			entry.SetBinding(HeaderedItemsControl.HeaderProperty, "SidebarTitle");
			entry.Selected += (sender, e) =>
			{
				if (e.OriginalSource == entry)
				{
					item.OnClick();
				}
			};

			var category = item as SidebarCategory;
			if (category != null)
			{
				Action fill = () =>
				{
					entry.Items.Clear();
					foreach (SidebarItem child in category.Items)
					{
						entry.Items.Add(CreateSidebarEntry(child));
					}
				};
				((INotifyCollectionChanged)category.Items).CollectionChanged += (sender, e) => fill();
				fill();
			}

			return entry;
		}

		/// <summary>
		/// Shows the view exported for the view mode the current view model shows, with its taskbar.
		/// </summary>
		private static void ShowCurrentView()
		{
			var viewModel = mainView.CurrentViewModel;
			viewModel.PropertyChanged -= ViewModel_PropertyChanged;
			viewModel.PropertyChanged += ViewModel_PropertyChanged;
			string viewMode = viewModel.ContentViewMode ?? mainView.ViewMode;
			var shownViewModel = mainView.CurrentContentViewModel;

			var view = container.GetExports<FrameworkElement, IViewModeMetadata>()
				.Where(export => export.Metadata.ViewMode.Contains(viewMode))
				.Select(export => export.Value)
				.FirstOrDefault();
			if (view == null)
			{
				view = CreateHostView(shownViewModel);
			}

			view.DataContext = shownViewModel;
			ViewHost.Content = view;
			ViewBar.DataContext = viewModel;
			ViewBar.IsEnabled = true;

			Taskbar.Items.Clear();
			foreach (var taskbarItem in CompositionHelper.Default.GetExportsOnce<ITaskbarItem, MetadataView>()
				.Where(export => export.Metadata.ViewModes.Contains(mainView.ViewMode))
				.Select(export => export.Value)
				.OfType<TaskbarItem>()
				.Where(item => item.Prio1 != null)
				.OrderBy(item => item.Prio1.Priority))
			{
				var button = taskbarItem.Prio1.Factory.Create();
				button.DataContext = viewModel;
				Taskbar.Items.Add(button);
			}

			ShowItemInfo(shownViewModel);
		}

		private static void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ContentViewMode" && sender == mainView.CurrentViewModel)
			{
				ShowCurrentView();
			}
			else if ((e.PropertyName == "SelectedItems" || e.PropertyName == "IsItemInfoEnabled") && sender == mainView.CurrentViewModel)
			{
				ShowItemInfo(mainView.CurrentViewModel);
			}
		}

		/// <summary>
		/// Shows, for a view that has item info, the lines of every inspector that has something to
		/// show for its selected items.
		/// </summary>
		private static void ShowItemInfo(MainViewModelBase viewModel)
		{
			ItemInfoPane.Children.Clear();
			var infoSupport = viewModel as IItemInfoSupportingViewModel;
			if (infoSupport == null || !infoSupport.IsItemInfoEnabled)
			{
				return;
			}

			var selectedItems = (viewModel as ISelectionProvider).GetSelectedItems();
			foreach (var inspector in CompositionHelper.Default.GetExportsOnce<ItemInfoInspector, IDictionary<string, object>>().Select(export => export.Value))
			{
				if (inspector.Inspect(selectedItems))
				{
					foreach (var line in inspector.ItemsInfo.OfType<ItemInfo>())
					{
						ItemInfoPane.Children.Add(new TextBlock { Text = String.Format(CultureInfo.CurrentCulture, "{0} {1}", line.Name, line.Value) });
					}

					ItemInfoPane.Children.Add(new Separator());
				}
			}
		}

		/// <summary>
		/// The host's own views: the image library lets the user select photos, and offers the
		/// plug-ins' "Create new" and "Add to" menus for them.
		/// </summary>
		private static FrameworkElement CreateHostView(MainViewModelBase viewModel)
		{
			var library = viewModel as ImageLibraryViewModel;
			if (library == null)
			{
				return new TextBlock { Text = viewModel.Title, Margin = new Thickness(12) };
			}

			var list = new ListBox { SelectionMode = SelectionMode.Extended, DisplayMemberPath = "Uri.LocalPath" };
			list.SetBinding(ItemsControl.ItemsSourceProperty, "Items");
			list.SelectionChanged += (sender, e) => library.SetSelectedItems(list.SelectedItems.Cast<object>().ToList());
			var menus = new ToolBar
			{
				Items =
				{
					new MenuButtonFactory("MenuButtonImageVideo.CreateNew") { Caption = "Create new" }.Create(),
					new MenuButtonFactory("MenuButtonImageVideo.AddToButton.Image") { Caption = "Add to" }.Create()
				}
			};
			DockPanel.SetDock(menus, Dock.Top);
			return new DockPanel { Children = { menus, list } };
		}
	}
}
