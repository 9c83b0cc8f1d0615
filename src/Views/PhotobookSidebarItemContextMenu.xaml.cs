using System.Windows.Controls;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// A project's sidebar menu: edit, play, order, rename or delete the project, which is the
    /// sidebar item's item context.
    /// </summary>
    public partial class PhotobookSidebarItemContextMenu : ContextMenu
    {
        public PhotobookSidebarItemContextMenu()
        {
            InitializeComponent();
        }
    }
}
