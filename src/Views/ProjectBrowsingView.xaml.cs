namespace Elnolin.Plugins.Photobook.Views
{
	using System;
	using System.ComponentModel.Composition;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using global::Ellemex.Library.Extensions;
	using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.ViewModels;

	///<summary>
	/// Interaction logic for ProjectBrowsingView.xaml
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportView("Photobook.Browsing")]
    public partial class ProjectBrowsingView : UserControl
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectBrowsingView"/> class.
        /// </summary>
        public ProjectBrowsingView()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.ProjectBrowsingView_DataContextChanged;
        }

        /// <summary>
        /// Binding the filter modes makes their first change, which the view model expects and skips;
        /// a refresh keeps the current mode.
        /// </summary>
        private void ProjectBrowsingView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as IProjectBrowsingViewModel;
            if (viewModel != null)
            {
                viewModel.FilteringModes.Refresh();
            }
        }

		/// <summary>
		/// Gets the view model.
		/// </summary>
		/// <value>
		/// The view model.
		/// </value>
		private IProjectBrowsingViewModel ViewModel
		{
            // The cast throws InvalidCastException if the DataContext has another type. A null
            // DataContext makes the handlers below fail when they call into the view model.
            get { return (IProjectBrowsingViewModel)this.DataContext; }
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Controls.Control.MouseDoubleClick"/> event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			base.OnMouseDoubleClick(e);

			// Only a left double-click on or inside a ListBoxItem runs the default action.
			// Double-clicks on empty list area are ignored.
			if (e.ChangedButton == MouseButton.Left)
			{
				// An OriginalSource that is not a FrameworkElement, such as a content element, is
				// ignored.
				var source = e.OriginalSource as FrameworkElement;
				if (source == null) return;

				var listBoxItem = source.TryFindAncestor<ListBoxItem>();
				if (listBoxItem == null)
				{
					return;
				}

				this.ViewModel.DefaultAction();
			}
		}

		/// <summary>
		/// The view model works on the items selected in the list.
		/// </summary>
		private void projectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((ViewModels.ProjectBrowsingViewModel)this.DataContext).SetSelectedItems(this.projectList.SelectedItems);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.KeyDown"/> event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Input.KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			base.OnKeyDown(e);

			// e.Handled is never set here, so Return and Delete still reach other handlers. All
			// other keys pass through untouched.
			switch (e.Key)
			{
				case Key.Return:
					this.ViewModel.DefaultAction();
					break;

				case Key.Delete:
					this.ViewModel.Delete();
					break;
			}
		}
	}
}
