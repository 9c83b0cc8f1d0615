/*
 * Modal WPF dialog that asks for a new product's name and, unless the region is locked, a region,
 * then returns a PhotobookCreationInfo, or null on cancel. The internal Show overloads pick the
 * strings and the active owner window, then pass everything to the private Show. That private Show
 * may skip the dialog entirely for an instant workflow with a fixed region. Changes to the Text
 * property and to the region view's current item both make WPF re-query commands, which keeps OK
 * enabled only for a valid entry. After OK, the chosen region is persisted as the new default
 * before the result is built.
 */
namespace Elnolin.Plugins.Photobook.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;
	using Ellemex.Framework.UXLibrary.Controls;
	using Ellemex.Library;
	using Ellemex.Library.Extensions;
	using Elnolin.Plugins.Photobook.Helper;
	using Elnolin.Plugins.Photobook.Models;
	using Elnolin.Sdk.Helper;
	using Elnolin.Plugins.Photobook.Resources;

	/// <summary>
	/// Represents the dialog which is shown to the user, when he
	/// wants to create a new photobook.
	/// </summary>
	public partial class PhotobookCreationDialog : ToolWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PhotobookCreationDialog" /> class.
		/// </summary>
		public PhotobookCreationDialog()
		{
			this.InitializeComponent();
			// The dialog is its own binding source, so XAML bindings resolve against Prompt,
			// CountryView, Text and the commands.
			this.DataContext = this;
		}

		/// <summary>
		/// Gets the available regions.
		/// </summary>
		/// <value>The available regions.</value>
		public ICollectionView CountryView { get; private set; }

		/// <summary>
		/// Gets the prompt.
		/// </summary>
		/// <value>The prompt.</value>
		public string Prompt { get; private set; }

		/// <summary>
		/// Gets the secondary prompts.
		/// </summary>
		/// <value>The secondary prompts.</value>
		public ICollectionView SecondaryPrompts { get; private set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get { return (string)this.GetValue(TextProperty); }
			set { this.SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets the Ok Command.
		/// </summary>
		/// <value>The Ok Command.</value>
		public ICommand OKCommand
		{
			get
			{
				// A new command is built on each get. OK is allowed only for a non-whitespace
				// name, and only when the region view passes IsNullOrEmpty or has a current item.
				// For example, "Trip" with an empty view is enabled, but "Trip" with regions and
				// none selected is not.
				return new GenericCommand
					   {
						   CanExecuteCallback = e => !string.IsNullOrWhiteSpace(this.Text) && (this.CountryView.IsNullOrEmpty() || (this.CountryView.CurrentItem != null)),
						   ExecuteCallback = e => this.DialogResult = true
					   };
			}
		}

		public bool IsInstantWorkflow { get; set; }

		public Photoproduct ProductType { get; private set; }

		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			// Copies the default name into the box and selects it from the start, so typing
			// replaces the whole default name.
			this.textBox.Text = this.Text;
			this.textBox.SelectionLength = this.textBox.Text.Length;
		}

		private static void OnResultChanged()
		{
			// Forces WPF to re-evaluate CanExecute, so the OK button follows edits to Text and
			// changes of the selected region.
			CommandManager.InvalidateRequerySuggested();
		}

		#region Internal methods

		internal static PhotobookCreationInfo Show(
			PhotobookCreationDialogStrings strings,
			IEnumerable<ExtendedRegionInfo> regions,
			PhotobookCreationInfo defaultResult)
		{
			// EnterName becomes the prompt, AutoSaveInfo the only secondary prompt, and
			// NewPhotobook the title.
			return Show(strings.EnterName, new[] { strings.AutoSaveInfo }, strings.NewPhotobook, regions, defaultResult);
		}

		internal static PhotobookCreationInfo Show(
			string prompt,
			IEnumerable<string> secondaryPrompts,
			string title,
			IEnumerable<ExtendedRegionInfo> regions,
			PhotobookCreationInfo defaultResult)
		{
			// The owner is the active window; if none is found, the private Show throws
			// ArgumentNullException unless the instant shortcut applies.
			return Show(Application.Current.FindActiveWindow(), prompt, secondaryPrompts, title, regions, defaultResult);
		}

		#endregion

		#region Internal Dependency Properties

		
		/// <summary>
		/// Binds two-way by default. Every change calls OnResultChanged, so OK re-evaluates on each
		/// keystroke.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(
			"Text",
			typeof(string),
			typeof(PhotobookCreationDialog),
			new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => OnResultChanged()));
		#endregion

		#region Private methods

		private static PhotobookCreationInfo Show(
			Window owner,
			string prompt,
			IEnumerable<string> secondaryPrompts,
			string title,
			IEnumerable<ExtendedRegionInfo> regions,
			PhotobookCreationInfo defaults)
		{
			// Instant workflow with a fixed region returns a copy of the defaults without showing
			// a dialog or persisting the region; IsRegionReadOnly is not carried over.
			if (defaults.IsInstantWorkflow && defaults.Region != null && defaults.IsRegionReadOnly)
			{
				return new PhotobookCreationInfo()
				{
					Name = defaults.Name,
					Region = defaults.Region,
					IsInstantWorkflow = defaults.IsInstantWorkflow,
					Photoproduct = defaults.Photoproduct,
				};
			}

			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			if (prompt == null)
			{
				throw new ArgumentNullException("prompt");
			}

			if (secondaryPrompts == null)
			{
				throw new ArgumentNullException("secondaryPrompts");
			}

			if (regions == null)
			{
				throw new ArgumentNullException("regions");
			}

			if (defaults == null)
			{
				throw new ArgumentNullException("defaults");
			}

			if (!owner.IsActive)
			{
				owner.Activate();
			}

			// Create and display the dialog.
			PhotobookCreationDialog dlg = new PhotobookCreationDialog()
			{
				Owner = owner,
				Prompt = prompt,
				SecondaryPrompts = secondaryPrompts.CreateView(),
				Title = title ?? owner.Title,
				Text = defaults.Name ?? string.Empty,
				CountryView = Enumerable.Empty<ExtendedRegionInfo>().CreateView(),
				IsInstantWorkflow = defaults.IsInstantWorkflow,
				ProductType = defaults.Photoproduct,
			};

			if (!defaults.IsRegionReadOnly)
			{
				// When the region is locked, the view stays empty: OK then depends only on the
				// name, and the selection later falls back to defaults.Region.
				dlg.CountryView = regions.OrderBy(country => country.DisplayName).CreateView();
			}

			// The selected region affects whether the OK command can execute.
			dlg.CountryView.CurrentChanged += (sender, e) => OnResultChanged();

			// Preselect the default region.
			if (defaults.Region != null)
			{
				// The handler is attached before this call, so the preselection already triggers a
				// re-query. If the region is not in the view, the view has no current item.
				dlg.CountryView.MoveCurrentTo(defaults.Region);
			}

			// Show the dialog.
			if (!dlg.ShowDialog().GetValueOrDefault())
			{
				// Cancel or close returns null and persists nothing.
				return null;
			}

			// An empty view has no current item, so a locked region falls back to the default.
			ExtendedRegionInfo selection = (dlg.CountryView.CurrentItem as ExtendedRegionInfo) ?? defaults.Region;

			// persist this as new default.
			CountryHelpers.PersistRegion(selection);

			// IsRegionReadOnly is left false in the result.
			return new PhotobookCreationInfo()
			{
				Name = dlg.Text,
				Region = selection,
				IsInstantWorkflow = dlg.IsInstantWorkflow,
				Photoproduct = defaults.Photoproduct
			};
		}

		#endregion

		/// <summary>
		/// An instance property so XAML can bind to it.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in XAML.")]
		public string WebLinkText
		{
		    get { return Elnolin.Sdk.Resources.Strings.IDS_LEARN_MORE_ABOUT_PHOTO_PRODUCT; }
		}

	    public ICommand WebLinkOpenCommand
	    {
	        get
	        {
	            return new GenericCommand
	            {
	                CanExecuteCallback = (e) => true,

	                ExecuteCallback = (e) =>
	                {
	                    var weblink = Ellemex.License.WebLinkId.HowToPhotobook;

	                    // Calendar and GreetingCard get their own help links; Photobook and any
	                    // other value use the photobook link.
	                    switch (this.ProductType)
	                    {                            
	                        case Photoproduct.Calendar:
                                weblink = Ellemex.License.WebLinkId.HowToPhotoCalendars;
	                            break;
	                        case Photoproduct.GreetingCard:
	                            weblink = Ellemex.License.WebLinkId.HowToPhotoCards;
	                            break;
	                        case Photoproduct.Photobook:
	                        default:
                                 weblink = Ellemex.License.WebLinkId.HowToPhotobook;
	                            break;
	                    }

	                    // Opens the page later on the dispatcher, so the command returns first;
	                    // the link object is disposed right after OpenPage.
	                    this.Dispatcher.BeginInvoke(new Action(() =>
	                    {
	                        using (var link = Elnolin.Sdk.Helper.WebLinkHelper.CreateWebLink(weblink))
	                            link.OpenPage();
	                    }));
	                }
	            };
	        }
	    }
	}
}
