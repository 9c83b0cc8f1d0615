using System;
using System.Windows;

namespace Elnolin.Plugins.Photobook.Helper
{
	/// <summary>
	/// RegionChanged carries plain EventArgs; handlers must fetch the new region themselves.
	/// </summary>
	public interface IUserAuthenticationEventSink
	{
		/// <summary>
		/// Event to notify about a region change.
		/// </summary>
		event EventHandler RegionChanged;
	}
}
