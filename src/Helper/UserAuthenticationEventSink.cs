/*
 * Keeps a stored region in step with the signed-in account. Start looks up the IUserAuthentication
 * export, subscribes to its authentication and account-data events, and stores the region once.
 * Each of those events stores the region again and then raises RegionChanged.
 */
using System;
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.Photobook.Helper
{
    /// <summary>
    /// Receives UserAuthentication events
    /// </summary>
    [Export(typeof(IUserAuthenticationEventSink))]
    [Export(typeof(IEntryPoint))]
    class UserAuthenticationEventSink : IEntryPoint, IUserAuthenticationEventSink
    {
        public void Start()
        {
            IUserAuthentication userAuthentication = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUserAuthentication>();
            // With no IUserAuthentication export nothing is subscribed, so RegionChanged is never
            // raised.
            if (userAuthentication != null)
            {
                userAuthentication.AccountDataChanged += userAuthentication_AccountDataChanged;
                userAuthentication.UserAuthenticated += userAuthentication_UserAuthenticated;
                CountryHelpers.PersistRegion(userAuthentication);
            }
        }

        private void userAuthentication_UserAuthenticated(object sender, AuthenticationEventArgs e)
        {
            // The sender is cast to IUserAuthentication, so the event must come from that object;
            // the region is stored before listeners are told.
            CountryHelpers.PersistRegion((IUserAuthentication) sender);
            RegionChanged(this, EventArgs.Empty);
        }

        private void userAuthentication_AccountDataChanged(object sender, AccountDataEventArgs e)
        {
            CountryHelpers.PersistRegion((IUserAuthentication) sender);
            RegionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starting with an empty handler lets the handlers raise the event without a null check
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler RegionChanged = (sender, e) => { };
    }
}
