using System.Windows.Controls;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// The photo products heading's menu: create a photo book, calendar or card.
    /// </summary>
    public partial class ProjectsSidebarCategoryContextMenu : ContextMenu
    {
        public ProjectsSidebarCategoryContextMenu()
        {
            InitializeComponent();
        }
    }
}
