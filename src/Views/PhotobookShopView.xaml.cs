using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// The shop view: the progress of the order uploads.
    /// </summary>
    [ExportView("Photobook.Shop")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotobookShopView : UserControl
    {
        public PhotobookShopView()
        {
            InitializeComponent();
        }
    }
}
