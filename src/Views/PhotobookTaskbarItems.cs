/*
 * Supplies the taskbar items of the photobook browsing and details views: each public static
 * property is exported under both "Photobook.Browsing" and "Photobook.Details" and builds a fresh
 * TaskbarItem every time it is read. Each item carries a priority constant from the top of the
 * class, a placement and a button factory. The command bindings name view-model members only by
 * path, so they resolve against whatever DataContext the produced button gets. Two items are
 * delegated to the SDK's TaskbarItems builders; the rest are assembled inline with icon URIs and
 * localized captions.
 */
namespace Elnolin.Plugins.Photobook.Views
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Markup;
	using global::Ellemex.Library.Controls;
	using global::Ellemex.Library.Converters;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Composition;
	using Elnolin.Sdk.Resources;
	using Strings = Elnolin.Plugins.Photobook.Resources.Strings;
	/// <summary>
	/// Defines composition items for taskbars.
	/// </summary>
	public static class PhotobookTaskbarItems
	{
		#region Fields

		/// <summary>
		/// OpenFileDialogButton (pri=10000)
		/// </summary>
		public const Int32 OpenFileDialogButtonPriority = 10000;

		/// <summary>
		/// CreateNewButton (pri=1005)
		/// </summary>
		public const Int32 CreateNewButtonPriority = 1005;

		/// <summary>
		/// Play center (pri=42)
		/// </summary>
		public const Int32 PlayCenterPriority = 42;

		/// <summary>
		/// Edit project button (pri = 1010)
		/// </summary>
		public const Int32 EditProjectButtonPriority = 1010;

		/// <summary>
		/// Order product button (pri = 1510)
		/// </summary>
		public const Int32 OrderProductButtonPriority = 1510;

		/// <summary>
		/// Info button (pri=2020)
		/// </summary>
		public const Int32 MoreButtonPriority = 2020;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the "OpenFileDialogLeftTaskbarItem".
		/// </summary>
		/// <value>The "OpenFileDialogLeftTaskbarItem".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem OpenFileDialogLeftTaskbarItem
		{
			// This is the left-placed variant; each read creates a new item through the private
			// factory below.
			get { return CreateOpenFileDialogTaskbarItem(isLeft: true); }
		}

		/// <summary>
		/// Creates the open file dialog taskbar item.
		/// </summary>
		/// <param name="isLeft">Whether the item is placed as a left section button.</param>
		/// <returns>The open file dialog taskbar item.</returns>
		private static ITaskbarItem CreateOpenFileDialogTaskbarItem(Boolean isLeft)
		{
			// The isLeft flag only chooses Left or RightOuter placement; priority 10000, width 90
			// and the bindings are the same either way.
			var taskbarItem = new TaskbarItem
			{
				Prio1 = new Prio1TaskbarItemDescription
				{
					Priority = OpenFileDialogButtonPriority,
					Placement = isLeft ? Prio1Placement.Left : Prio1Placement.RightOuter,
					ButtonWidth = 90,
					Factory = new Prio1ButtonFactory
					{
						AutomationId = "OpenFileDialogButton",
						Caption = Elnolin.Sdk.Resources.Strings.IDS_OPEN_FOLDER,
						Bindings = new Dictionary
							<DependencyProperty, BindingBase>
						{
							{
								// Bound by path, so the DataContext must expose an
								// OpenFileDialogCommand property; otherwise the binding fails
								// without an exception and the button has no command.
								ButtonBase.CommandProperty
								,
								new Binding("OpenFileDialogCommand")
							},
							{
								// A Binding with no path binds to the DataContext object itself,
								// so the command receives that whole object as its parameter.
								ButtonBase.CommandParameterProperty
								,
								new Binding()
							}
						},
						Icons = new ButtonIconSet
						{
							Default = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/open_file_24.png"),
							Disabled= new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/open_file_24.png"),
							Hover = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/open_file_24.png"),
						}
					}
				}
			};

			// Nothing is cached, so every caller gets its own item.
			return taskbarItem;
		}

		/// <summary>
		/// Gets the "CreateCreateNewTaskbarItem".
		/// </summary>
		/// <value>The "IDS_CREATE_NEW".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem CreateCreateNewTaskbarItem
		{
			// The menu id passed here matches one of the ExportMenuContainer ids of
			// PhotobookCreateNew; priority 1005 falls numerically between play (42) and edit
			// (1010).
			get { return TaskbarItems.BuildCreateNewTaskbarItem(CreateNewButtonPriority, "Photobook.MenuButtonId.CreateNew"); }
		}

		/// <summary>
		/// Gets the "PlayButtonTaskbarItem".
		/// </summary>
		/// <value>The "PlayButtonTaskbarItem".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem PlayButtonTaskbarItem
		{
			get
			{
				// Centered item in the Players category; unlike the other inline items it sets no
				// caption or button width, only icons and a tooltip.
				var taskbarItem = new TaskbarItem()
				{
					Prio1 =
						new Prio1TaskbarItemDescription
						{
							Priority = PlayCenterPriority,
							Placement = Prio1Placement.Center,
							BalloonTipFactories =
								new[]
									{
										new BalloonTipFactory
										{
											// The style is looked up in application resources when
											// the getter runs, so Application.Current must exist
											// by then; the as cast leaves Style null if the entry
											// is not a Style. This balloon has no visibility
											// binding.
											AutomationId = "PlayProjectBalloonTip",
											Style = Application.Current.Resources["GuidedWorkflowBalloonTipStyle"] as Style,
											Text = Elnolin.Sdk.Resources.Strings.IDS_PLAY,
											TextWrapping = TextWrapping.Wrap,
											TextWidth = 200
										}
									},
							Factory = new Prio1ButtonFactory(Prio1ButtonType.Play)
							{
								AutomationId = "PlayToggleButton",
								Icons = new ButtonIconSet
								{
									Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_play_32.png"),
									Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_play_disabled_32.png"),
									Hover = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_play_hover_32.png"),
								},
								Bindings = new Dictionary<DependencyProperty, BindingBase>()
								{
									{ ButtonBase.CommandProperty, new Binding("PlayCommand") }
								},
								ToolTip = Elnolin.Sdk.Resources.Strings.IDS_PLAY
							}
						},
					Category = Category.Players
				};

				return taskbarItem;
			}
		}

		/// <summary>
		/// Gets the "CreateEditProject".
		/// </summary>
		/// <value>The "CreateEditProjectButton".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem CreateEditProjectButton
		{
			get
			{
				// Placed RightOuter at priority 1010 in the Region category; the order button
				// (1510) shares this placement and width.
				var taskbarItem = new TaskbarItem()
				{
					Prio1 =
						new Prio1TaskbarItemDescription
						{
							Priority = EditProjectButtonPriority,
							Placement = Prio1Placement.RightOuter,
							ButtonWidth = 90,
							BalloonTipFactories =
								new[]
									{
										new BalloonTipFactory
										{
											// IsBalloonVisible follows the converter's result for
											// the DataContext's GuidedWorkflow value and the
											// parameter "EditPhotos", whereas the play balloon has
											// no such binding.
											AutomationId = "EditProjectBalloonTip",
											Style = (Application.Current.Resources["GuidedWorkflowBalloonTipStyle"] as Style),
											Text = Strings.IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT_PROJECT,
											TextWrapping = TextWrapping.Wrap,
											TextWidth = 200,
											Bindings = new Dictionary<DependencyProperty, BindingBase>()
											{
												{
													BalloonTip.IsBalloonVisibleProperty, 
													  new Binding("GuidedWorkflow")
														  {
															  Converter = new ValueEqualsParameterToBooleanConverter(),
															  ConverterParameter = "EditPhotos"
														  }
												}
											}
										}
									},
							Factory = new Prio1ButtonFactory
							{
								AutomationId="EditProjectButton",
								Caption = Strings.IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT_PROJECT,
								Bindings = new Dictionary<DependencyProperty, BindingBase> { { ButtonBase.CommandProperty, new Binding("EditCommand") } },
								ToolTip = Strings.IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT_PROJECT,
								Icons = new ButtonIconSet
								{
									Default = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_effects_24.png"),
									Disabled = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_effects_disabled_24.png"),
									Hover = new Uri(@"pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_effects_hover_24.png"),
								}
							}
						},
					Category = Category.Region
				};

				return taskbarItem;
			}
		}

		/// <summary>
		/// Gets the "CreateOrderProductTaskbarItem".
		/// </summary>
		/// <value>The "CreateOrderProductTaskbarItem".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem CreateOrderProductTaskbarItem
		{
			get
			{
				// Uses a plain ButtonFactory instead of Prio1ButtonFactory and applies the
				// Prio1ButtonStyle resource explicitly. It sets no tooltip and no category, and
				// its 16-pixel icons come from the Photobook assembly instead of MediaHub.Sdk.
				var taskbarItem = new TaskbarItem
				{
					Prio1 = new Prio1TaskbarItemDescription
					{
						Priority = OrderProductButtonPriority,
						Placement = Prio1Placement.RightOuter,
						ButtonWidth = 90,
						Factory = new ButtonFactory
						{
							Caption = Strings.IDS_PHOTOBOOKPLUGIN_ORDER_PHOTO_PRODUCT,
							Style = Application.Current.Resources["Prio1ButtonStyle"] as Style,
							AutomationId = "OrderProductButton",
							Icons = new ButtonIconSet
							{
								Default = new Uri(@"pack://application:,,,/Photobook;Component/Resources/Icons/icon_order_16.png"),
								Disabled = new Uri(@"pack://application:,,,/Photobook;Component/Resources/Icons/icon_order_disabled_16.png"),
								Hover = new Uri(@"pack://application:,,,/Photobook;Component/Resources/Icons/icon_order_highlighted_16.png"),
							},
							Bindings = new Dictionary<DependencyProperty, BindingBase>
								{
									{
										ButtonBase.CommandProperty,
										new Binding("OrderCommand")
									},
									
								}
						}
					}
				};

				return taskbarItem;
			}
		}

		/// <summary>
		/// Gets the "MoreButton".
		/// </summary>
		/// <value>The "MoreButton".</value>
		[ExportTaskbarItem("Photobook.Browsing")]
		[ExportTaskbarItem("Photobook.Details")]
		public static ITaskbarItem CreateMoreTaskbarItem
		{
			get
			{
				// Delegates to the SDK builder with priority 2020, the highest value after the
				// open-folder item's 10000, and the menu id "MenuButtonProjects.More".
				return TaskbarItems.BuildCreateMoreTaskbarItem(MoreButtonPriority, "MenuButtonProjects.More");
			}
		}

		#endregion
	}
}
