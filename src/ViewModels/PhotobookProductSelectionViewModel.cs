/*
 * Backs a product-selection web page. StartPageUri builds the page address from settings, culture,
 * region and the chosen product type. ScriptObject reports back by calling CreatePhotoproduct and
 * setting IsOffline. The class is also a selection provider whose items are the pictures of the
 * current PhotobookProductSelectionItemContext. A change of ItemContext rebuilds the address and
 * raises SelectionChanged, and deactivation resets the context to the empty one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Linq;
using System.Text;
using System.Windows.Input;

using Ellemex.Library;
using Elnolin.Plugins.Photobook.Helper;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    [ExportViewModel("Photobook.ProductSelection")]
    public class PhotobookProductSelectionViewModel : Elnolin.Sdk.ViewModels.MainViewModelBase, ISelectionProvider
    {
        /// <summary>
        /// Held as Lazy so the browsing view models are resolved only when CreatePhotoproduct first
        /// runs.
        /// </summary>
        private readonly Lazy<PhotobookBrowsingViewModel> lazyPhotobookBrowsingView;

        private readonly Lazy<ProjectBrowsingViewModel> lazyProjectBrowsingView;

        /// <summary>
        /// Set to true by ScriptObject when the page reports a country or product type that does
        /// not pass its checks.
        /// </summary>
        private bool isOffline;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler SelectionChanged = (sender, e) => { };

        [ImportingConstructor]
        public PhotobookProductSelectionViewModel(
            Lazy<PhotobookBrowsingViewModel> lazyPhotobookBrowsingView,
            Lazy<ProjectBrowsingViewModel> lazyProjectBrowsingView)
        {
            if (lazyPhotobookBrowsingView == null)
            {
                throw new ArgumentNullException(nameof(lazyPhotobookBrowsingView));
            }

            if (lazyProjectBrowsingView == null)
            {
                throw new ArgumentNullException(nameof(lazyProjectBrowsingView));
            }

            this.lazyPhotobookBrowsingView = lazyPhotobookBrowsingView;
            this.lazyProjectBrowsingView = lazyProjectBrowsingView;
        }

        public override string Title
        {
            get
            {
                return null;
            }
        }

        public override bool IsBrowsingView
        {
            get
            {
                return false;
            }
        }

        protected override Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter
        {
            get
            {
                return Ellemex.MediaLibrary.MediaLibraries.LocalLibrary;
            }
        }

        /// <summary>
        /// Announcing StartPageUri makes bindings rebuild the address with the new product type,
        /// and SelectionChanged tells listeners to re-read SelectedItems.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            this.ReportPropertyChanged("StartPageUri");

            this.SelectionChanged(this, System.EventArgs.Empty);
        }

        protected override void OnDeactivated()
        {
            // The next activation starts from the empty context instead of the previous selection.
            ItemContext = PhotobookProductSelectionItemContext.Empty;

            base.OnDeactivated();
        }

        [PropertyDependency("ItemContext")]
        public PhotobookProductSelectionItemContext SelectionContext
        {
            get
            {
                // Returns null when ItemContext holds any other type.
                return this.ItemContext as PhotobookProductSelectionItemContext;
            }
        }

        public bool IsOffline
        {
            get
            {
                return this.isOffline;
            }

            set
            {
                if (this.isOffline == value)
                {
                    return;
                }

                this.isOffline = value;

                this.ReportPropertyChanged("IsOffline");
            }
        }

        public Uri StartPageUri
        {
            get
            {
                var productName = Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE;
                var productVersion = SolutionExplorerHelper.GetExeVersion();
                var cultureInfo = CultureInfo.CurrentUICulture.Name;

                // Take this value in case no country was selected so far.
                var defaultRegion = CountryHelpers.GetWindowsDefaultRegion().TwoLetterIsoRegionName;

                var country = CountryHelpers.GetPersistedRegionOrDefault();
                // A null persisted region leaves countryCode null, and the country parameter is
                // then left out.
                var countryCode = country == null ? null : country.TwoLetterIsoRegionName;

                int? photoproductTypeValue = null;
                // The product type is sent only when the context carries one, as the enum's
                // integer value.
                if (this.ItemContext != null && this.SelectionContext.Photoproduct.HasValue)
                {
                    photoproductTypeValue = (int)this.SelectionContext.Photoproduct.Value;
                }

                // Parameter order: cultureinfo and defaultregion always, country if persisted, app
                // and version always, producttype last if present. With culture "de-DE", default
                // region DE, no persisted country and no product, the query is
                // "?cultureinfo=de-DE&defaultregion=DE&app=…&version=…".
                var stringBuilder = new StringBuilder(Settings.Default.ExpandString(Settings.Default.PhotoProductSelectionUrl));
                stringBuilder.AppendFormat("?cultureinfo={0}", cultureInfo);
                stringBuilder.AppendFormat("&defaultregion={0}", defaultRegion);

                if (!string.IsNullOrEmpty(countryCode))
                {
                    stringBuilder.AppendFormat("&country={0}", countryCode);
                }

                stringBuilder.AppendFormat("&app={0}", productName);
                stringBuilder.AppendFormat("&version={0}", productVersion);

                if (photoproductTypeValue.HasValue)
                {
                    stringBuilder.AppendFormat("&producttype={0}", photoproductTypeValue);
                }

                var url = stringBuilder.ToString();
                // Values are appended raw and the whole string is escaped once here, so a space in
                // the app title becomes %20.
                var escapedUrl = Uri.EscapeUriString(url);

                // Throws UriFormatException if the expanded setting does not give an absolute
                // address.
                return new Uri(escapedUrl, UriKind.Absolute);
            }
        }

        /// <summary>
        /// Each get returns a new command whose only effect is to announce StartPageUri again, so
        /// the view reloads the page.
        /// </summary>
        public ICommand RetryCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = parameter =>
                    {
                        this.ReportPropertyChanged("StartPageUri");
                    }
                };
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#", Justification = "URL path with placeholder. Name defined by MediaClip.")]
        public void CreatePhotoproduct(Photoproduct photoproduct, string productId, string themeUrl)
        {
            var selection = new PhotoproductSelection { ProductId = productId, ThemeUrl = themeUrl };

            // The content view mode switches to photobook browsing only when creation reports
            // success; otherwise the current view stays.
            if (this.lazyPhotobookBrowsingView.Value.CreatePhotoproduct(photoproduct, PhotoproductWorkflowType.Selection, selection))
            {
                this.lazyProjectBrowsingView.Value.ContentViewMode = "Photobook.Browsing";
            }
        }

        public IEnumerable SelectedItems
        {
            get
            {
                // With no context the selection is empty; otherwise the selection context's
                // pictures are passed through.
                return this.ItemContext == null ?
                       Enumerable.Empty<object>() :
                       SelectionContext.Pictures;
            }
        }

        public bool IsSingleSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when there is no context or the context holds no pictures.
        /// </summary>
        public bool IsEmptySelection
        {
            get
            {
                return this.ItemContext == null || !SelectionContext.Pictures.Any();
            }
        }

        public SelectionSource SelectionSource
        {
            get
            {
                return SelectionSource.None;
            }
        }

        public IEnumerable Items
        {
            get
            {
                // Items and SelectedItems return the same sequence.
                return this.SelectedItems;
            }
        }

        public GroupDescription Description
        {
            get
            {
                return null;
            }
        }

        public SortDescription? SortDescription
        {
            get
            {
                return null;
            }
        }
    }
}
