/*
 * Edit view exported for both creation and editing, created per import, that keeps its HostControl
 * dependency property bound to the view model's HostControl while it is loaded. On Loaded it asks
 * the view model to load the host control, binds, and then subscribes to the view model's attach
 * and detach events so the binding can be re-created or cleared on request. Unloaded unsubscribes
 * and clears the binding.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// Interaction logic for PhotobookEditView.xaml
    /// </summary>
    [ExportView("Photobook.Creation")]
    [ExportView("Photobook.Editing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PhotobookEditView : UserControl
    {
        public static readonly DependencyProperty HostControlProperty =
            DependencyProperty.Register("HostControl", typeof(PhotoproductHostControl), typeof(PhotobookEditView), new UIPropertyMetadata(null));


        public const Double Zero = 0d;


        public PhotobookEditView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }


        public PhotobookEditViewModel ViewModel
        {
            get
            {
                return this.DataContext as PhotobookEditViewModel;
            }
        }


        public PhotoproductHostControl HostControl
        {
            get
            {
                return (PhotoproductHostControl)GetValue(HostControlProperty);
            }
            set
            {
                SetValue(HostControlProperty, value);
            }
        }


        private void self_Loaded(Object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.LoadHostControl();
            }

            // The binding is made even when the DataContext is not a PhotobookEditViewModel, since
            // it targets whatever object DataContext holds.
            AttachToHostControl();
            if (ViewModel != null)
            {
                ViewModel.AttachHostControl += self_AttachHostControl;
                ViewModel.DetachHostControl += self_DetachHostControl;
            }
        }


        private void self_Unloaded(Object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Unsubscribing here keeps the view model's events from referencing this view
                // after it unloads.
                ViewModel.DetachHostControl -= self_DetachHostControl;
                ViewModel.AttachHostControl -= self_AttachHostControl;
            }

            DetachFromHostControl();
        }


        private void self_AttachHostControl(Object sender, System.EventArgs e)
        {
            AttachToHostControl();
        }


        private void self_DetachHostControl(Object sender, System.EventArgs e)
        {
            DetachFromHostControl();
        }


        private void AttachToHostControl()
        {
            // The source is the DataContext captured at this moment, not the live one, so
            // following a later DataContext change needs another attach.
            var binding = new Binding();
            binding.Path = new PropertyPath("HostControl");
            binding.Source = DataContext;
            BindingOperations.SetBinding(this, HostControlProperty, binding);
        }


        private void DetachFromHostControl()
        {
            // Removing the binding reverts HostControl to its null default.
            BindingOperations.ClearBinding(this, HostControlProperty);
        }
    }
}
