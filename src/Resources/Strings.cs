/*
 * Exposes the plugin's text resources as named static properties, one per resource key. Each
 * getter passes its own name, as a string literal, to the SDK's StringLoader.LoadString and
 * returns the result unchanged. Nothing is stored between calls, so there is no shared state and
 * no required call order: any property can be read at any time and returns what the loader gives
 * for that key at that moment. The keys fall into prefix families such as BROWSING_, DELETE_,
 * ORDER_, UPLOAD_ and the ..._MESSAGEBOX_ groups, and the prefix is the only grouping.
 */
namespace Elnolin.Plugins.Photobook.Resources
{
    using System.Diagnostics.CodeAnalysis;

    using Elnolin.Sdk.Resources;

    /// <summary>
    /// Static and internal, so it cannot be instantiated or used outside its assembly. Every member
    /// follows one rule: the property name and the key literal in its getter are spelled the same.
    /// Callers get names the compiler checks, but the literal itself is not checked, so a mistyped
    /// key still compiles and only shows up when the getter runs. When adding an entry, copy the
    /// name into the literal exactly.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// SuppressMessageAttribute is marked Conditional("CODE_ANALYSIS"), so this and every
        /// identical attribute below is only compiled in when that symbol is defined. CA1811
        /// reports non-public code that has no callers, and the class is internal. Marking each
        /// property this way keeps members that no caller reads from raising that warning. The
        /// attribute applies per member, so a new property without it can raise the warning on its
        /// own.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SIDEBARITEM_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SIDEBARITEM_TITLE"); } }

        /// <summary>
        /// The getter has no field behind it. Each read calls LoadString again, so a caller that
        /// reads this twice makes two lookups. A caller that needs the value to stay fixed has to
        /// keep its own copy.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SIDEBARITEM_BUTTON_TOOLTIP { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SIDEBARITEM_BUTTON_TOOLTIP"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_VIEW_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_VIEW_TITLE"); } }

        /// <summary>
        /// Three TASKBAR keys start here: CREATE, EDIT and ORDER. EDIT_PROJECT is a longer key and
        /// a separate lookup, not a variant that the EDIT lookup falls back to.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CREATE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CREATE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT_PROJECT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_EDIT_PROJECT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_ORDER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_ORDER"); } }

        /// <summary>
        /// The TOOLTIP_ keys are separate entries from the plain TASKBAR_ keys above. Changing the
        /// text for TASKBAR_CREATE leaves TASKBAR_TOOLTIP_CREATE as it was.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_CREATE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_CREATE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_PLAY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_PLAY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_EDIT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_EDIT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_ORDER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_TOOLTIP_ORDER"); } }

        /// <summary>
        /// Keys from here to TASKBAR_CONTEXTMENU_ORDER carry both TASKBAR_ and CONTEXTMENU_ in the
        /// key. The BROWSING_CONTEXTMENU_ set further down is a different set of keys, so the two
        /// sets are edited independently.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_OPTIONS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_OPTIONS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_CREATE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_CREATE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_PLAY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_PLAY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_EDIT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_EDIT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_ORDER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_TASKBAR_CONTEXTMENU_ORDER"); } }

        /// <summary>
        /// This BROWSING_CONTEXTMENU_ set has DELETE and RENAME, which the TASKBAR_CONTEXTMENU_ set
        /// above does not. A caller that shares code between the two menus has to allow for that
        /// difference.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_OPTIONS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_OPTIONS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_PLAY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_PLAY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_EDIT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_EDIT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_DELETE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_DELETE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_RENAME { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_RENAME"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_ORDER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_ORDER"); } }

        /// <summary>
        /// The four CREATE_ keys that follow, and CREATE_INSTANT_PHOTOBOOK after them, extend
        /// BROWSING_CONTEXTMENU_CREATE. Each is a separate lookup, and the shorter key is not built
        /// from them or the other way round.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_INSTANT_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_BROWSING_CONTEXTMENU_CREATE_INSTANT_PHOTOBOOK"); } }

        /// <summary>
        /// The singular DELETE_PROJECT_QUESTION_FORMAT_ keys have three suffixes: PHOTOBOOK,
        /// CALENDAR and CARD. There is no entry here for the bare singular key or for a
        /// PHOTOPRODUCT suffix. The getter returns the loaded text as is; any substitution into a
        /// _FORMAT text is left to the caller.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECT_QUESTION_FORMAT_CARD"); } }

        /// <summary>
        /// The plural family has a bare key, DELETE_PROJECTS_QUESTION_FORMAT, plus three suffixed
        /// keys. So a caller can fall back to the bare plural key, which the singular family above
        /// does not offer.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_PHOTOBOOKS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_PHOTOBOOKS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CALENDARS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CALENDARS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CARDS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PROJECTS_QUESTION_FORMAT_CARDS"); } }

        /// <summary>
        /// The single-word product keys (PHOTOPRODUCT, PHOTOBOOK, INSTANT_PHOTOBOOK, CARD,
        /// CALENDAR) each come with their own plural key below, except INSTANT_PHOTOBOOK. There is
        /// no INSTANT_PHOTOBOOKS entry in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_INSTANT_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_INSTANT_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS"); } }

        /// <summary>
        /// HELP_PHOTOPRODUCTS sits among the plural keys but is its own lookup. It is not derived
        /// from PHOTOPRODUCTS.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_HELP_PHOTOPRODUCTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_HELP_PHOTOPRODUCTS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOBOOKS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOBOOKS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CARDS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CARDS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CALENDARS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CALENDARS"); } }

        /// <summary>
        /// PHOTOPRODUCTS_ALL is separate from PHOTOPRODUCTS. Reading one never triggers the other's
        /// lookup.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS_ALL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTS_ALL"); } }

        /// <summary>
        /// STARTPAGETASK_CREATE_ keys repeat the four product suffixes used by the context-menu
        /// CREATE_ keys, but they are distinct entries. Text changes in one family do not carry
        /// over to the other.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_STARTPAGETASK_CREATE_CARD"); } }

        /// <summary>
        /// The trailing _2 is part of the key. LoadString receives
        /// "IDS_PHOTOBOOKPLUGIN_WORKFLOW_CREATE_2" verbatim, and there is no WORKFLOW_CREATE key
        /// without the suffix in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_WORKFLOW_CREATE_2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_WORKFLOW_CREATE_2"); } }

        /// <summary>
        /// The NEW_, ENTERNAME_, AUTOSAVE_INFO_, CREATION_VIEW_TITLE_, EDITING_VIEW_TITLE_ and
        /// ORDER_VIEW_TITLE_ families each use the same four suffixes: PHOTOPRODUCT, PHOTOBOOK,
        /// CARD and CALENDAR. Within a family, the suffix is all that decides which entry comes
        /// back.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NEW_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NEW_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NEW_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NEW_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NEW_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NEW_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NEW_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NEW_CALENDAR"); } }

        /// <summary>
        /// ENTERNAME_ keys follow the same four-suffix pattern. None of them has an
        /// INSTANT_PHOTOBOOK variant.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ENTERNAME_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ENTERNAME_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ENTERNAME_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ENTERNAME_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ENTERNAME_CALENDAR"); } }

        /// <summary>
        /// NAMEEXISTS has no product suffix, so all product kinds share one entry for it.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NAMEEXISTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NAMEEXISTS"); } }

        /// <summary>
        /// The AUTOSAVE_INFO_ keys are four separate lookups, one per suffix. Nothing here picks
        /// among them, so the caller decides which suffix to read.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_AUTOSAVE_INFO_CALENDAR"); } }

        /// <summary>
        /// NONE_EXISTING_TIP_2 below carries _2 as part of its key, the same way as
        /// WORKFLOW_CREATE_2. NONE_EXISTING itself is a separate, unsuffixed entry.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NONE_EXISTING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NONE_EXISTING"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NONE_EXISTING_TIP_2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NONE_EXISTING_TIP_2"); } }

        /// <summary>
        /// Title keys for the creation view. They are separate from the EDITING_VIEW_TITLE_ keys
        /// further down even where the suffix matches.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_VIEW_TITLE_CALENDAR"); } }

        /// <summary>
        /// CREATION_ and EDITING_ each have their own BUTTON_FULLSCREEN and TOOLTIP_FULLSCREEN
        /// keys. Changing one pair leaves the other pair unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_TASKBAR_BUTTON_FULLSCREEN { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_TASKBAR_BUTTON_FULLSCREEN"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATION_TASKBAR_TOOLTIP_FULLSCREEN { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATION_TASKBAR_TOOLTIP_FULLSCREEN"); } }

        /// <summary>
        /// The EDITING_VIEW_TITLE_ keys use the same four suffixes as the CREATION_ titles but are
        /// independent lookups.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_VIEW_TITLE_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_TASKBAR_BUTTON_FULLSCREEN { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_TASKBAR_BUTTON_FULLSCREEN"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDITING_TASKBAR_TOOLTIP_FULLSCREEN { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDITING_TASKBAR_TOOLTIP_FULLSCREEN"); } }

        /// <summary>
        /// PREVIEW_ORDER_TITLE has no product suffix. The ORDER_VIEW_TITLE_ keys after it do.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PREVIEW_ORDER_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PREVIEW_ORDER_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_VIEW_TITLE_CALENDAR"); } }

        /// <summary>
        /// ORDER_CANCEL_WARNING has no suffix. The two KWIKMEDIA_ keys below differ only by NOT_ in
        /// the middle, so the two keys must be kept apart exactly.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_CANCEL_WARNING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_CANCEL_WARNING"); } }

        /// <summary>
        /// The key is used exactly as spelled, with KWIKMEDIA_ as part of the literal.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_NOT_FINALIZED_WARNING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_NOT_FINALIZED_WARNING"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_FINALIZED_WARNING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_KWIKMEDIA_CLOSE_ORDER_FINALIZED_WARNING"); } }

        /// <summary>
        /// PAGES_STRING is one of four page-related keys in this class, together with
        /// PHOTOBOOKDETAILS_PAGES, NUMBER_OF_PAGES and DETAILS_PAGES. Each is a separate entry.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PAGES_STRING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PAGES_STRING"); } }

        /// <summary>
        /// DELETEDLG_QUESTION_FORMAT and MULTI_DELETEDLG_QUESTION_FORMAT are a singular and
        /// multi-item pair. They are separate from the DELETE_PROJECT(S)_QUESTION_FORMAT keys
        /// above. As with every _FORMAT key, the getter does no formatting.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETEDLG_QUESTION_FORMAT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETEDLG_QUESTION_FORMAT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_MULTI_DELETEDLG_QUESTION_FORMAT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_MULTI_DELETEDLG_QUESTION_FORMAT"); } }

        /// <summary>
        /// The CREATEDIALOG_ keys start with two country-related entries, then four product
        /// entries. The product entries include INSTANT_PHOTOBOOK, which the other four-suffix
        /// families lack, and have no PHOTOPRODUCT suffix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_SELECT_YOUR_COUNTRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_SELECT_YOUR_COUNTRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_COUNTRY_NOT_SUPPORTED { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_COUNTRY_NOT_SUPPORTED"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_INSTANT_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_INSTANT_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATEDIALOG_CALENDAR"); } }

        /// <summary>
        /// DELETE_PHOTOPRODUCT and DELETE_PHOTOPRODUCTS here differ from DELETE_PHOTO_PRODUCT and
        /// DELETE_PHOTO_PRODUCTS further down by only one underscore. They are four distinct keys,
        /// so choosing the wrong spelling silently reads a different entry.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOPRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOPRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOPRODUCTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOPRODUCTS"); } }

        /// <summary>
        /// NO_INTERNET_MESSAGEBOX_ has the full set of five keys: TITLE, TEXT1, TEXT2, RETRY and
        /// CANCEL. The message-box families in this class do not all have the same members, so
        /// check the group before assuming one of them exists.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// CONNECTION_PROBLEMS_MESSAGEBOX_ has TITLE, TEXT1, RETRY and CANCEL but no TEXT2. A
        /// caller reusing code written for the five-key groups must not read a TEXT2 here.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// UPLOAD, NAME_UPLOAD and PRODUCT_UPLOAD are three unrelated lookups. The shorter key is
        /// not a prefix fallback for the longer ones.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPLOAD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPLOAD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NAME_UPLOAD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NAME_UPLOAD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PRODUCT_UPLOAD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PRODUCT_UPLOAD"); } }

        /// <summary>
        /// UPLOAD_FINISHED_SUCCESSFULLY and UPLOAD_FINALIZED_SUCCESFULLY differ in the middle word
        /// and in the spelling of the last word. Both literals must be copied exactly as they stand
        /// for the lookups to match.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPLOAD_FINISHED_SUCCESSFULLY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPLOAD_FINISHED_SUCCESSFULLY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPLOAD_FINALIZED_SUCCESFULLY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPLOAD_FINALIZED_SUCCESFULLY"); } }

        /// <summary>
        /// REMAINING has no family prefix beyond the plugin's own. The getter returns the text
        /// unchanged, like every getter in this class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_REMAINING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_REMAINING"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPLOAD_STILL_RUNNING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPLOAD_STILL_RUNNING"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPLOAD_PREPARATION_IN_PROGRESS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPLOAD_PREPARATION_IN_PROGRESS"); } }

        /// <summary>
        /// The _NEW suffix is part of both ERROR_BY_UPLOAD_PREPARATION keys. LoadString is never
        /// asked for a form without it.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT1_NEW { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT1_NEW"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT2_NEW { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT2_NEW"); } }

        /// <summary>
        /// ERROR_BY_UPLOAD_MESSAGEBOX_ has only RETRY and CANCEL. Its text lines come from the
        /// ERROR_BY_UPLOAD_PREPARATION_ keys above, which use a different prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// NO_FLASHPLAYER_ has TITLE, a single unnumbered TEXT, and LINK. LINK comes back as a
        /// plain string, and nothing here parses or checks it.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_TEXT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_TEXT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_LINK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NO_FLASHPLAYER_LINK"); } }

        /// <summary>
        /// ORDER_SERVERCONNECTION_MESSAGEBOX_ has the full five-key set, the same layout as
        /// NO_INTERNET_MESSAGEBOX_.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// SERVER_TEMPORARY_NOT_REACHABLE stands alone and belongs to no MESSAGEBOX_ group.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SERVER_TEMPORARY_NOT_REACHABLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SERVER_TEMPORARY_NOT_REACHABLE"); } }

        /// <summary>
        /// ORDER_FILEREADERROR_MESSAGEBOX_ also has all five keys: TITLE, TEXT1, TEXT2, RETRY and
        /// CANCEL.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// UPDATE_REQUIRED_MESSAGEBOX_ uses OK instead of RETRY and has TEXT1 but no TEXT2, so it
        /// has four keys in all.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_CANCEL"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SEND_INFORMATION { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SEND_INFORMATION"); } }

        /// <summary>
        /// The DISCLAIMER_BBCODE text is returned raw. This getter does not strip or interpret any
        /// markup in it, so the caller has to handle that.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SEND_INFORMATION_DISCLAIMER_BBCODE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SEND_INFORMATION_DISCLAIMER_BBCODE"); } }

        /// <summary>
        /// Four INTERNAL_ERROR_MESSAGEBOX_ groups start here, with the prefixes CREATE_, EDIT_,
        /// ORDER_ and VIEW_. Each has the same five members: TITLE, TEXT1, TEXT2, OK and CANCEL.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// The EDIT_ group mirrors the CREATE_ group key for key. Only the prefix differs, so the
        /// two can hold different text.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// ORDER_INTERNAL_ERROR_ keys are distinct from the ORDER_SERVERCONNECTION_ and
        /// ORDER_FILEREADERROR_ groups above, even though all three share the ORDER_ prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// VIEW_INTERNAL_ERROR_ is the last of the four INTERNAL_ERROR groups and has the same five
        /// suffixes as the others.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_CANCEL"); } }

        /// <summary>
        /// The PHOTOBOOKDETAILS_ keys are separate from the DETAILS_ keys further down, which have
        /// no PHOTOBOOK in the prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PAGES { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOBOOKDETAILS_PAGES"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NUMBER_OF_PAGES { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NUMBER_OF_PAGES"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOBOOK_SELECTED { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOBOOK_SELECTED"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PREVIOUS_ORDERS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PREVIOUS_ORDERS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_SHIPPING_COSTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_SHIPPING_COSTS"); } }

        /// <summary>
        /// The key literal matches the property name exactly as spelled. Editing the spelling of
        /// one without the other either renames the property or changes which resource is read.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_TOTAL_PRIZE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_TOTAL_PRIZE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELIVERY_TIME { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELIVERY_TIME"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_PHOTO_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_PHOTO_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PLAY_PREVIEW { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PLAY_PREVIEW"); } }

        /// <summary>
        /// EDIT_PRODUCT, ORDER_PRODUCT, DELETE_PRODUCT and RENAME_PRODUCT have no product-kind
        /// suffix. Each is one entry shared by every kind.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_EDIT_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_EDIT_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ORDER_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ORDER_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_RENAME_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_RENAME_PRODUCT"); } }

        /// <summary>
        /// DELETE_PHOTO_PRODUCT and DELETE_PHOTO_PRODUCTS are separate from DELETE_PHOTOPRODUCT and
        /// DELETE_PHOTOPRODUCTS above.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTO_PRODUCTS"); } }

        /// <summary>
        /// The next six keys give singular and plural DELETE_ entries for PHOTOBOOK, CARD and
        /// CALENDAR, with one lookup each.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOKS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_PHOTOBOOKS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_CARD { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_CARD"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_CARDS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_CARDS"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_CALENDAR"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DELETE_CALENDARS { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DELETE_CALENDARS"); } }

        /// <summary>
        /// These two keys, and their property names, begin with IDSPHOTOBOOKPLUGIN_ with no
        /// underscore after IDS. The lookup uses that spelling verbatim, so a search for the
        /// IDS_PHOTOBOOKPLUGIN_ prefix will miss them.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDSPHOTOBOOKPLUGIN_PROMINENT_TASK_TITLE { get { return StringLoader.LoadString("IDSPHOTOBOOKPLUGIN_PROMINENT_TASK_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDSPHOTOBOOKPLUGIN_PROMINENT_TASK_DESCRIPTION { get { return StringLoader.LoadString("IDSPHOTOBOOKPLUGIN_PROMINENT_TASK_DESCRIPTION"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOS_CHANGED_WARNING { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOS_CHANGED_WARNING"); } }

        /// <summary>
        /// The text is returned exactly as loaded. This getter adds or removes nothing, including
        /// any leading symbol.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_ASTERISK_SHIPPING_COSTS_NOT_INCLUDED { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_ASTERISK_SHIPPING_COSTS_NOT_INCLUDED"); } }

        /// <summary>
        /// NOT_SUPPORTED_FILES_ has only TITLE and MESSAGE. It uses neither the TEXT1 and TEXT2
        /// naming nor button keys.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_MESSAGE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_NOT_SUPPORTED_FILES_MESSAGE"); } }

        /// <summary>
        /// OFFLINE_FILES_ has TITLE, TEXT1, TEXT2, RETRY and CANCEL but no MESSAGEBOX_ segment in
        /// its keys. It is unrelated to the OFFLINE_PAGE_ keys at the end of the class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT1 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT1"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_TEXT2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_RETRY { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_RETRY"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_CANCEL { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_FILES_CANCEL"); } }

        /// <summary>
        /// GO_TO_MARKET_ has OK and PROMPT only.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_OK { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_OK"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_PROMPT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_PROMPT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DETAILS_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DETAILS_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_DETAILS_PAGES { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_DETAILS_PAGES"); } }

        /// <summary>
        /// COUNTRYSELECTION_ has two header keys, HEADER and HEADER2. They are separate entries,
        /// and neither is derived from the other.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HEADER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HEADER"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HEADER2 { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HEADER2"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_TEXT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_TEXT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HINT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_HINT"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_BUTTON { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_COUNTRYSELECTION_BUTTON"); } }

        /// <summary>
        /// PRICESSTARTAT_FORMAT is returned unformatted like the other _FORMAT keys. The caller
        /// supplies any values.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_HEADER { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_HEADER"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_MOREINFO_BUTTON { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_MOREINFO_BUTTON"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_SELECT_BUTTON { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_SELECT_BUTTON"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_PRICESSTARTAT_FORMAT { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_PHOTOPRODUCTSELECTION_PRICESSTARTAT_FORMAT"); } }

        /// <summary>
        /// OFFLINE_PAGE_ has TITLE, DESCRIPTION and NOTE, and these are the last members of the
        /// class. A new key goes in as another property built the same way, with the
        /// SuppressMessage attribute and a literal that matches the property name.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_TITLE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_TITLE"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_DESCRIPTION { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_DESCRIPTION"); } }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_NOTE { get { return StringLoader.LoadString("IDS_PHOTOBOOKPLUGIN_OFFLINE_PAGE_NOTE"); } }
    }
}
