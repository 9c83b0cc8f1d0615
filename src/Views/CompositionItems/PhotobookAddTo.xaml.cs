/*
 * Hosts the photobook entries of the image, video, album and faces "add to" menus: the class is
 * exported as a menu container under five ids, and because it is NonShared each import gets its
 * own instance.
 */
namespace Elnolin.Plugins.Photobook.Views.CompositionItems
{
	using System.ComponentModel.Composition;
	using System.Windows;
	using Elnolin.Plugins.Photobook.ViewModels;
	using Elnolin.Sdk;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Composition;

	/// <summary>
	/// PhotobookAddTo.xaml.cs
	/// </summary>
	/// <summary xml:lang="de-DE">
	/// PhotobookAddTo.xaml.cs
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[ExportMenuContainer("MenuButtonImageVideo.AddToButton.Image")]
	[ExportMenuContainer("MenuButtonImageVideo.AddToButton.Video")]
	[ExportMenuContainer("MenuButtonImageVideo.ImageAlbum.AddTo")]
	[ExportMenuContainer("MenuButtonImageVideo.VideoAlbum.AddTo")]
	[ExportMenuContainer("MenuButtonImageVideo.Faces.AddToButton")]
	public partial class PhotobookAddTo : CompositionItemsContainer
	{
		public PhotobookAddTo()
		{
			this.InitializeComponent();
			// The XAML's bindings resolve against the ProjectBrowsingViewModel taken from the
			// global composition container.
			this.DataContext = CompositionHelper.Default.Container.GetExportedValue<ProjectBrowsingViewModel>();
		}
	}
}
