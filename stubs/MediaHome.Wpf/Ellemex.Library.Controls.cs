// Stand-in for the host application's controls, converters and helpers (Ellemex.Library.Controls,
// .Converters, .Helper.WaitCursor).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ellemex.Library.Controls
{
	/// <summary>
	/// A tip shown next to a control while IsBalloonVisible is true.
	/// </summary>
	public class BalloonTip : ContentControl
	{
		public static readonly DependencyProperty IsBalloonVisibleProperty = DependencyProperty.Register(
			"IsBalloonVisible", typeof(bool), typeof(BalloonTip),
			new PropertyMetadata(false, (d, e) => ((BalloonTip)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));
	}
}

namespace Ellemex.Library.Converters
{
	/// <summary>
	/// True when the value's text equals the parameter's text.
	/// </summary>
	public class ValueEqualsParameterToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return String.Equals(System.Convert.ToString(value, culture), System.Convert.ToString(parameter, culture), StringComparison.Ordinal);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}

namespace Ellemex.Library.Helper
{
	/// <summary>
	/// Shows the wait cursor until the dispatcher has done its pending work.
	/// </summary>
	public static class WaitCursor
	{
		public static void Start()
		{
			if (Mouse.OverrideCursor == Cursors.Wait)
			{
				return;
			}

			Mouse.OverrideCursor = Cursors.Wait;
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => Mouse.OverrideCursor = null));
		}
	}
}
