using System.Windows.Controls;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// The "all photo products" entry's menu: create a photo book, calendar or card.
    /// </summary>
    public partial class ProjectsAllSidebarItemContextMenu : ContextMenu
    {
        public ProjectsAllSidebarItemContextMenu()
        {
            InitializeComponent();
        }
    }
}
