using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;


using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// <see cref="T:Elnolin.Features.LastView.KeyedLastView"/> to switch to photobook.
    /// <para>To be used with either <see cref="IKeyedLastViewRegistry"/> or <see cref="ILastViewRegistry" /></para>
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(ContractName, typeof(ILastView))]
    [Export(ContractName, typeof(IKeyedLastView))]
    public class PhotobookKeyedLastView : DeferredSimpleLastView, IKeyedLastView
    {
        #region Constants

        /// <summary>
        /// The name to register with <see cref="IKeyedLastViewRegistry.RegisterLastView"/> or <see cref="ILastViewRegistry.RegisterLastView" />.
        /// To be used with <see cref="IKeyedLastViewRegistry.GetLastViewFor"/> or <see cref="ILastViewRegistry.GetLastView"/>.
        /// </summary>
        public const string ContractName = "Projects.Photobook";

        /// <summary>
        /// Configuration entry holding the SlideshowKey of the photobook to reopen.
        /// </summary>
        private const string KeyKey = "key";

        #endregion

        #region Fields

        private readonly PhotobookBrowsingViewModel photobookBrowsingView;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="PhotobookKeyedLastView"/>.
        /// </summary>
        /// <param name="mainView">The <see cref="IMainViewModel"/>.</param>
        /// <param name="photobookBrowsingView">The <see cref="PhotobookBrowsingViewModel"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="photobookBrowsingView"/> is <see langword="null" />.</para>
        /// </exception>
        [ImportingConstructor]
        public PhotobookKeyedLastView(IMainViewModel mainView, PhotobookBrowsingViewModel photobookBrowsingView)
            : base(mainView)
        {
            if (photobookBrowsingView == null)
            {
                throw new ArgumentNullException("photobookBrowsingView");
            }

            this.photobookBrowsingView = photobookBrowsingView;

            this.Name = ContractName;

            this.NeededPlugins = new[] { "AppStore.Plugin", "Photobook.Plugin" };
            // Reopening targets the details view mode, not the browsing list.
            this.ViewMode = "Photobook.Details";
        }

        #endregion

        #region DeferredSimpleLastView

        #region Overrides

        #region IWorkflow Members

        /// <summary>
        /// Called when the <see cref="DeferredSimpleLastView"/> is about to be selected as View.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected override void AttachLoadedEventHandler(EventHandler handler)
        {
            // Ties the base class's handler to item loads of the browsing view.
            photobookBrowsingView.ItemsLoaded += handler;
        }

        /// <summary>
        /// Called when the <see cref="DeferredSimpleLastView"/> gets no longer selected as View.
        /// </summary>
        /// <param name="handler">The handler.</param>
        protected override void DetachLoadedEventHandler(EventHandler handler)
        {
            photobookBrowsingView.ItemsLoaded -= handler;
        }

        #endregion

        #endregion

        protected override Func<bool> LoadedFunc
        {
            get
            {
                // Looks for the photobook whose SlideshowKey equals Key. While it is not loaded or
                // absent, false is returned and ItemContext is left unchanged.
                return () =>
                {
                    PhotobookViewModel photobook = photobookBrowsingView.Items.FirstOrDefault(x => x.SlideshowKey == Key);
                    if (photobook == null)
                    {
                        return false;
                    }

                    this.ItemContext = photobook;

                    return true;
                };
            }
        }

        #endregion

        #region IKeyedLastView

        public long Key
        {
            get
            {
                // -1 when no key is stored. The stored value must be a boxed long, since an int
                // would make the cast throw InvalidCastException.
                return this.Configuration.ContainsKey(KeyKey) ? (long)this.Configuration[KeyKey] : -1;
            }

            set
            {
                this.Configuration[KeyKey] = value;
            }
        }

        #endregion

        #region ILastView<IDictionary<string, object>

        /// <summary>
        /// Rejects a null configuration or one without "key". The key is copied into this view's
        /// Configuration before the base call, so Key already returns it then.
        /// </summary>
        public override bool TrySelectView(IDictionary<string, object> configuration)
        {
            if (configuration == null)
            {
                return false;
            }

            if (configuration.ContainsKey(KeyKey) == false)
            {
                return false;
            }

            this.Configuration[KeyKey] = configuration[KeyKey];

            return base.TrySelectView(configuration);
        }

        #endregion
    }
}
