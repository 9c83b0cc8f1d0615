/*
 * Exports a non-shared MEF last view that acts like the SDK SimpleLastView but lists the app store
 * and photobook plugins as needed, so every instance carries that plugin list.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Used by MEF")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    internal class SimpleLastView : Elnolin.Sdk.Features.LastView.SimpleLastView
    {
        [ImportingConstructor]
        public SimpleLastView(IMainViewModel mainView)
            : base(mainView)
        {
            this.NeededPlugins = new[] { "AppStore.Plugin", "Photobook.Plugin" };
        }
    }
}
