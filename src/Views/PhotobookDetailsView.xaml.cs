/*
 * Details view exported under "Photobook.Details" and created anew for each import. It maps Return
 * and a thumbnail double-click to the view model's edit command, and Delete to its delete command.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// Interaction logic for PhotobookDetailsView.xaml
    /// </summary>
    [ExportView("Photobook.Details")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotobookDetailsView : UserControl
    {
        public PhotobookDetailsView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Null when the DataContext is not a PhotobookDetailsViewModel.
        /// </summary>
        private ViewModels.PhotobookDetailsViewModel ViewModel
        {
            get
            {
                return this.DataContext as ViewModels.PhotobookDetailsViewModel;
            }
        }

        
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // The base handler runs first; the matching command then executes with a null
            // parameter, and any other key is left alone.
            base.OnKeyDown(e);

            if (e.Key == Key.Return)
            {
                ViewModel.EditCommand.Execute(null);
            }
            else if (e.Key == Key.Delete)
            {
                ViewModel.DeleteCommand.Execute(null);
            }
        }
        

        /// <summary>
        /// Same action as pressing Return.
        /// </summary>
        private void thumbnail_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            ViewModel.EditCommand.Execute(null);
        }
    }
}
