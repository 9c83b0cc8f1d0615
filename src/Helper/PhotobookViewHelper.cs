using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.Photobook.Helper
{
    /// <summary>
    /// A helper class for the PhotobookView.
    /// </summary>
    public sealed class PhotobookViewHelper
    {
        /// <summary>
        /// Settings are stored under the "PhotobookView" key, with 100 as the default thumbnail
        /// size.
        /// </summary>
        private readonly ViewSettingCollection settings = new ViewSettingCollection("PhotobookView")
        {
            DefaultThumbnailSize = 100.0,
        };

        private static readonly PhotobookViewHelper instance = new PhotobookViewHelper();

        /// <summary>
        /// The empty static constructor makes the type initialize when first touched, not earlier.
        /// </summary>
        static PhotobookViewHelper()
        {
        }

        /// <summary>
        /// The singleton instance of PhotobookViewHelper.
        /// </summary>
        public static PhotobookViewHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Gets the view settings.
        /// </summary>
        public ViewSettingCollection Settings
        {
            get { return this.settings; }
        }
    }
}
