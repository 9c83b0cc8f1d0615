/*
 * Looks up library item view models for file keys in the local media library. It does this either
 * asynchronously through the library's BeginInvoke or directly when the caller is already on the
 * library's thread. The single-key method wraps the list method and hands its callback the first
 * item, or null. GetItems joins each file to its folder and drive, and links them together before
 * wrapping the file.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Plugins.Photobook.Helper
{
    static class MediaLibraryHelper
    {
        public static void BeginGetItem(long filekey, Action<LibraryItemViewModel> callback)
        {
            // The callback gets null when the key matches no file, or when the matched file has no
            // folder or drive row.
            BeginGetItems(new List<long> { filekey }, items => callback(items.FirstOrDefault()));
        }

        public static void BeginGetItems(IEnumerable<long> fileKeys, Action<IEnumerable<LibraryItemViewModel>> callback)
        {
            // The result is built and the callback invoked inside the delegate given to
            // BeginInvoke, so both run wherever the library runs that delegate.
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                callback(GetItems(mediaLibrary, fileKeys));
            });
        }

        /// <summary>
        /// The library items of the keys; must run on the library's thread.
        /// </summary>
        public static List<LibraryItemViewModel> GetItems(MediaLibrary mediaLibrary, IEnumerable<long> fileKeys)
        {
            var items = new List<LibraryItemViewModel>();
            var entities = mediaLibrary.Entities;

            // Find files in the local library
            var request = from fileKey in fileKeys
                          from file in entities.File
                          where fileKey == file.PKFile
                          from folder in entities.Folder
                          where file.FKFolder == folder.PKFolder
                          from drive in entities.Drive
                          where folder.FKDrive == drive.PKDrive
                          select new { File = file, Folder = folder, Drive = drive };

            // fileKeys is the outer source, so results follow key order and a repeated key yields
            // a repeated item. Files whose folder or drive row is missing are dropped by the
            // joins.
            foreach (var item in request)
            {
                // Links drive to folder and folder to file, so the view model gets a file whose
                // Folder and Folder.Drive are populated.
                item.Folder.Drive = item.Drive;
                item.File.Folder = item.Folder;
                items.Add(new LibraryItemViewModel(item.File));
            }

            return items;
        }
    }
}
