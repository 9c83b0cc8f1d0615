/*
 * Supplies the photobook "create new" menu content, exported as a NonShared menu container under
 * four ids, one of them the id that the photobook create-new taskbar item passes to its builder.
 */
namespace Elnolin.Plugins.Photobook.Views.CompositionItems
{
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Composition;

	/// <summary>
	/// PhotobookCreateNew.xaml.cs
	/// </summary>
	/// <summary xml:lang="de-DE">
	/// PhotobookCreateNew.xaml.cs
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMenuContainer("Photobook.MenuButtonId.CreateNew")]
	[ExportMenuContainer("MenuButtonImageVideo.CreateNew")]
	[ExportMenuContainer("MenuButtonImageVideo.Faces.CreateNew")]
	[ExportMenuContainer("MenuButtonImageVideo.Tags.CreateNew")]
	[SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "CreateNew is a term.")]
	public partial class PhotobookCreateNew : CompositionItemsContainer
	{
		public PhotobookCreateNew()
		{
			// No DataContext is set here, so bindings inherit the context of the element that
			// hosts this container.
			this.InitializeComponent();
		}
	}
}
