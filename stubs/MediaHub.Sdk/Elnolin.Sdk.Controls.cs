// Stand-in for the host application's controls (Elnolin.Sdk.Controls).
using System.Windows;
using System.Windows.Input;

namespace Elnolin.Sdk.Controls
{
	/// <summary>
	/// A window that covers the whole screen; Escape closes it.
	/// </summary>
	public class FullScreenViewWindow : Window
	{
		public FullScreenViewWindow()
		{
			WindowStyle = WindowStyle.None;
			WindowState = WindowState.Maximized;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && e.Key == Key.Escape)
			{
				e.Handled = true;
				Close();
			}
		}
	}
}
