using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Controls;
using Ellemex.Library.Diagnostics;
using System.Globalization;

namespace Elnolin.Plugins.Photobook.Views
{
    /// <summary>
    /// imports the list of taskbar items filtered by viewmode
    /// </summary>
    internal class ImportTaskbarHelper : IPartImportsSatisfiedNotification
    {
        private string requestedViewMode;

        /// <summary>
        /// importedItems is never cleared, so a rerun after recomposition only adds categories not
        /// yet present.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        IList<Lazy<ITaskbarItem, MetadataView>> TaskbarItems = new List<Lazy<ITaskbarItem, MetadataView>>();

        /// <summary>
        /// list of imported taskbar items for the requested viewmode
        /// </summary>
        Dictionary<Category, ITaskbarItem> importedItems = new Dictionary<Category, ITaskbarItem>();

        /// <summary>
        /// Initializes a new instance of the ImportTaskbarHelper class.
        /// </summary>
        /// <param name="viewMode">the viewmode ID being requested</param>
        public ImportTaskbarHelper(string viewMode)
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");

            // store information for the filtering
            requestedViewMode = viewMode;

            // requestedViewMode is assigned before this call because OnImportsSatisfied filters by
            // it.
            CompositionHelper.Default.SatisfyImports(this);
        }

        /// <summary>
        /// retrieves single taskbar item
        /// </summary>
        /// <param name="category">the category to return taskbar item for</param>
        /// <returns>itaskbar item object corresponding given viewmode and category</returns>
        public ITaskbarItem GetTaskbarItem(Category category)
        {
            ITaskbarItem retVal = null;

            // A missing category raises Trace.Fail and returns null, so callers must handle null.
            if (!importedItems.TryGetValue(category, out retVal))
            {
                System.Diagnostics.Trace.Fail(string.Format(CultureInfo.InvariantCulture,
                    "Missing TaskbarItem for {0}", category));
            }
            return retVal;
        }

        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied()
        {

            // Only items whose metadata lists the requested view mode are created. The first item
            // per category wins, later duplicates and Unknown are dropped.
            foreach (var item in TaskbarItems.Where(l => l.Metadata.ViewModes.Any(vm => vm == requestedViewMode)))
            {
                // skip unwanted catergories
                if ((item.Value.Category != Category.Unknown)
                    // add the item to our dictionary
                    && !importedItems.ContainsKey(item.Value.Category))
                    importedItems.Add(item.Value.Category, item.Value);
            }
        }

        #endregion
    }
}
