/*
 * Delegate for navigate-error events carrying WebBrowserNavigateErrorEventArgs instead of using
 * generic EventHandler.
 */
using System.Diagnostics.CodeAnalysis;
namespace Elnolin.Plugins.Photobook.Controls
{
	[SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
	public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
}
