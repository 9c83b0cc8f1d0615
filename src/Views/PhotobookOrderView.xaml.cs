/*
 * Order view exported as "Photobook.Order" and created per import. It asks a
 * PhotobookOrderViewModel DataContext to load its host control each time the view is loaded.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// Interaction logic for PhotobookOrderView.xaml
    /// </summary>
    [ExportView("Photobook.Order")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotobookOrderView : UserControl
    {
        public PhotobookOrderView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
        }


        public PhotobookOrderViewModel ViewModel
        {
            get
            {
                return this.DataContext as PhotobookOrderViewModel;
            }
        }


        private void self_Loaded(Object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded again after the view is re-added to the tree, so
            // LoadHostControl may run more than once per instance.
            if (ViewModel != null)
            {
                ViewModel.LoadHostControl();
            }
        }
    }
}
