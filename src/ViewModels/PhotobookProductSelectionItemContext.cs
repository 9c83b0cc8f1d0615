using Elnolin.Plugins.Photobook.Models;
using Elnolin.Sdk.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Maps an old <see cref="Photoproduct"/> to its <see cref="LibraryItemViewModel"/> photos.
    /// </summary>
    public class PhotobookProductSelectionItemContext
    {
        /// <summary>
        /// Initializes a new <see cref="PhotobookProductSelectionItemContext" />
        /// </summary>
        public PhotobookProductSelectionItemContext()
        {
            // Pictures starts out empty rather than null, so callers can enumerate it without
            // checking.
            Pictures = Enumerable.Empty<LibraryItemViewModel>();
        }

        /// <summary>
        /// Gets or sets the photos.
        /// </summary>
        public IEnumerable<LibraryItemViewModel> Pictures { get; set; }

        /// <summary>
        /// Gets or sets the photoproduct.
        /// </summary>
        public Photoproduct? Photoproduct { get; set; }

        /// <summary>
        /// Empty instance.
        /// </summary>
        public static readonly PhotobookProductSelectionItemContext Empty = new PhotobookProductSelectionItemContext();
    }
}
