using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Interface between UI and VM.
    /// </summary>
    public class PhotoproductSelection
    {
        /// <summary>
        /// Photoproduct that was selected via dialog.
        /// </summary>
        /// <seealso cref="Elnolin.Plugins.Photobook.Models.Photoproduct.ObjectId"/>
        public string ProductId { get; set; }

        /// <summary>
        /// Theme URL of our MediaClip Theme that was selected or created via <see cref="EditorSelectionViewModel" />
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "URL path with placeholder. Name defined by MediaClip.")]
        public string ThemeUrl { get; set; }
    }
}
