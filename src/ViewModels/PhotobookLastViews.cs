/*
 * Exports through MEF, under the "Photobook.Browsing" contract, a lazily built last view that
 * switches to the photobook browsing mode.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using Elnolin.Sdk;
using Elnolin.Sdk.Features.LastView;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary><see cref="SimpleLastView"/> to switch to photobook.</summary>
    internal static class PhotobookLastViews
    {
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used by MEF")]
        [Export("Photobook.Browsing", typeof(ILastView))]
        internal static ILastView Browsing
        {
            get
            {
                // The first get pulls a SimpleLastView from the container and names it, and later
                // gets return that cached instance, although the class itself is exported as
                // non-shared.
                if (browsingLastView == null)
                {
                    browsingLastView = CompositionHelper.Default.Container.GetExportedValue<SimpleLastView>();
                    browsingLastView.Name = "Photobook.Browsing";
                    browsingLastView.ViewMode = "Photobook.Browsing";
                }

                return browsingLastView;
            }
        }

        #region Non-Public Memebers

        #region Fields

        private static SimpleLastView browsingLastView;

        #endregion

        #endregion
    }
}
