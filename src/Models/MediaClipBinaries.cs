using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.Wpf;

namespace Elnolin.Plugins.Photobook.Models
{
    using Properties;

    /// <summary>
    /// Manages all binary files that are required by MediaClip
    /// </summary>
    public static class MediaClipBinaries
    {
        /// <summary>
        /// Gets all fingerprints for required MediaClip binaries.
        /// </summary>
        public static IEnumerable<Fingerprint> Fingerprints
        {
            get
            {
                // Lazily evaluated, so only binaries present on disk when it is enumerated get a
                // fingerprint.
                return FlashFiles
                    .Where(binary => binary.LocalFile.Exists)
                    .Select(binary => new Fingerprint {File = binary.LocalFile});
            }
        }

        /// <summary>
        /// Gets all required MediaClip binaries.
        /// </summary>
        private static IEnumerable<MediaClipBinary> FlashFiles
        {
            get
            {
                // The order here is the download order and the order of the fingerprints in the
                // report.
                yield return MediaClipBinary.FlexFrameworkSwz;
                yield return MediaClipBinary.LauncherSwf;
                yield return MediaClipBinary.PhotobookModuleSwf;
                yield return MediaClipBinary.CalendarModuleSwf;
                yield return MediaClipBinary.GreetingCardModuleSwf;
            }
        }

        /// <summary>
        /// Downloads all required MediaClip binaries.
        /// </summary>
        public static void DownloadFlashFiles()
        {
            // Downloads run one after another; an exception thrown by one download stops the rest.
            foreach (MediaClipBinary binary in FlashFiles)
            {
                binary.Download();
            }
        }
    }
}
