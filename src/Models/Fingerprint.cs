namespace Elnolin.Plugins.Photobook.Models
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    /// <summary>
    /// This class encapsulates a file hash
    /// </summary>
    public class Fingerprint
    {
        /// <summary>
        /// A single shared instance serves every fingerprint; it is not guarded against concurrent
        /// use.
        /// </summary>
        private static readonly SHA1 HashGenerator = SHA1.Create();

        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        public FileInfo File { get; set; }

        /// <summary>
        /// Gets the hash.
        /// </summary>
        public IEnumerable<byte> Hash
        {
            // The file is read and hashed again on every access; the result is not cached.
            get 
            {
                if (File == null)
                    return new byte[0];

                // Refresh drops the cached FileInfo state so Exists reflects the disk at this
                // moment.
                File.Refresh();
                if (File.Exists)
                {
                    using (var fs = File.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return HashGenerator.ComputeHash(fs);
                    }
                }

                // A missing or unset file gives an empty hash, and HashString then gives an empty
                // string.
                return new byte[0];
            }
        }

        /// <summary>
        /// Gets a string representation of the hash.
        /// </summary>
        public string HashString
        {
            // Uppercase hex with the dashes removed: bytes 0xAB 0x01 become "AB01".
            get { return System.BitConverter.ToString(Hash.ToArray()).Replace("-", string.Empty); }
        }
    }
}
