using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Plugins.Photobook.Views
{
    [ExportMenuContainer("MenuButtonImageVideo.Faces.CreateNew")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.CreateNew")]
    [ExportMenuContainer("MenuButtonImageVideo.Tags.CreateNew")]
    public partial class PhotobookCreateNew : CompositionItemsContainer
    {
        /// <summary>
        /// Exported as a non-shared part under three menu container names, so each import gets its
        /// own instance.
        /// </summary>
        public PhotobookCreateNew()
        {
            InitializeComponent();
        }
    }
}
