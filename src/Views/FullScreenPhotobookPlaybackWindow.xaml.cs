/*
 * Full-screen playback window that asks its DataContext, when it is a PhotobookPlaybackViewModel,
 * to load the host control once the window has loaded. It also exposes a HostControl dependency
 * property that XAML can set or bind.
 */
using System;
using System.Windows;
using Elnolin.Plugins.Photobook.Controls;
using Elnolin.Plugins.Photobook.ViewModels;
using Elnolin.Sdk.Controls;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// Interaction logic for FullScreenPhotobookPlaybackWindow.xaml
    /// </summary>
    public partial class FullScreenPhotobookPlaybackWindow : FullScreenViewWindow
    {
        /// <summary>
        /// The default value is null, so HostControl stays empty until something sets or binds it.
        /// </summary>
        public static readonly DependencyProperty HostControlProperty = DependencyProperty.Register(
            "HostControl",
            typeof(PhotoproductHostControl),
            typeof(FullScreenPhotobookPlaybackWindow),
            new UIPropertyMetadata(null));


        public FullScreenPhotobookPlaybackWindow()
        {
            InitializeComponent();

            // Loading waits for the Loaded event, by which time a DataContext assigned after
            // construction is in place.
            Loaded += self_Loaded;
        }


        public PhotobookPlaybackViewModel ViewModel
        {
            get
            {
                return DataContext as PhotobookPlaybackViewModel;
            }
        }


        private void self_Loaded(Object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.LoadHostControl();
            }
        }


        public PhotoproductHostControl HostControl
        {
            get
            {
                return (PhotoproductHostControl)GetValue(HostControlProperty);
            }
            set
            {
                SetValue(HostControlProperty, value);
            }
        }
    }
}
