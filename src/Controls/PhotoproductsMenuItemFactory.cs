/*
 * Adds a help-menu entry that opens the PhotoProducts web page when chosen; the constructor wires
 * the entry's command by binding to this factory's own WebLinkOpenCommand property.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.License;
using Ellemex.Library;
using Elnolin.Plugins.Photobook.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.Photobook.Controls
{
    [ExportHelpMenuItem(5, 0)]
    public class PhotoproductsMenuItemFactory : ContextMenuItemFactory
    {
        public PhotoproductsMenuItemFactory()
        {
            AutomationId = "PhotoProducts";
            Header = Strings.IDS_PHOTOBOOKPLUGIN_HELP_PHOTOPRODUCTS;
            // Source = this makes the binding path resolve against this instance, so the command
            // comes from the property getter below.
            Bindings = new MenuItemBindings
            {
                Command = new Binding("WebLinkOpenCommand") { Source = this }
            };
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used in binding")]
        public ICommand WebLinkOpenCommand
        {
            get
            {
                // Each read of the property builds a new command, and the using block disposes the
                // web link once OpenPage returns.
                return new GenericCommand
                {
                    ExecuteCallback = e =>
                    {
                        using (var webLink = WebLinkHelper.CreateWebLink(WebLinkId.PhotoProducts))
                            webLink.OpenPage();
                    }
                };
            }
        }
    }
}
