namespace Elnolin.Plugins.Photobook.Views
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;
	using Elnolin.Plugins.Photobook.ViewModels;

	/// <summary>
	/// The inline editor of a project's name, shown while the project <see cref="PhotobookViewModel.IsEditing"/>:
	/// it takes the focus when shown, commits the name on Enter or when it loses the focus, cancels on
	/// Escape, and then ends the editing. Enter and Escape don't reach the view's own key handling.
	/// </summary>
	internal class ProjectNameEditor : TextBox
	{
		public ProjectNameEditor()
		{
			this.IsVisibleChanged += (sender, e) =>
			{
				if (this.IsVisible)
				{
					this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
					{
						this.Focus();
						this.SelectAll();
					}));
				}
			};
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			if (e.Key == Key.Return || e.Key == Key.Escape)
			{
				this.EndEditing(e.Key == Key.Return);
				e.Handled = true;
				return;
			}

			base.OnKeyDown(e);
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			this.EndEditing(true);
		}

		/// <summary>
		/// Ends the editing first, so a focus change while the name is written (a message box) finds
		/// nothing left to commit.
		/// </summary>
		private void EndEditing(bool commit)
		{
			var photobook = this.DataContext as PhotobookViewModel;
			if (photobook == null || !photobook.IsEditing)
			{
				return;
			}

			photobook.IsEditing = false;
			var binding = this.GetBindingExpression(TextProperty);
			if (commit)
			{
				binding.UpdateSource();
			}
			else
			{
				binding.UpdateTarget();
			}
		}
	}
}
