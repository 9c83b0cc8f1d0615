using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using Elnolin.Plugins.Photobook.Resources;

namespace Elnolin.Plugins.Photobook.Dialogs
{
    /// <summary>
    /// A message of the plug-in: a title, its texts one below the other, and buttons that answer the
    /// ids their callers test.
    /// </summary>
    public abstract class PhotobookMessage : MessageBase
    {
        protected PhotobookMessage(string title, params string[] texts)
        {
            Title = title;
            Content = new TextBlock
            {
                Text = String.Join(Environment.NewLine + Environment.NewLine, texts.Where(text => !String.IsNullOrEmpty(text))),
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 420
            };
        }
    }

    /// <summary>
    /// Ok checks the connection again.
    /// </summary>
    public class NoInternetConnectivityMessage : PhotobookMessage
    {
        public NoInternetConnectivityMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.Ok, Strings.IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_RETRY);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_NO_INTERNET_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// DposYes runs the update check.
    /// </summary>
    public class ApplicationUpdateRequiredMessage : PhotobookMessage
    {
        public ApplicationUpdateRequiredMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_TEXT1)
        {
            AddButton(PredefinedButtonId.DposYes, Strings.IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_OK);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_UPDATE_REQUIRED_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// TryAgain asks the server again.
    /// </summary>
    public class ServerAccessErrorMessage : PhotobookMessage
    {
        public ServerAccessErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.TryAgain, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_RETRY);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_SERVERCONNECTION_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// TryAgain copies the order's files again.
    /// </summary>
    public class FileCopyErrorMessage : PhotobookMessage
    {
        public FileCopyErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_UPLOAD, Strings.IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT1_NEW, Strings.IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_PREPARATION_TEXT2_NEW)
        {
            AddButton(PredefinedButtonId.TryAgain, Strings.IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_RETRY);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_ERROR_BY_UPLOAD_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// Names the file that could not be read; TryAgain reads it again.
    /// </summary>
    public class FileReadErrorMessage : PhotobookMessage
    {
        public FileReadErrorMessage(string fileName)
            : base(Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT1.Replace("[FILE_NAME]", fileName), Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.TryAgain, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_RETRY);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_FILEREADERROR_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// TryAgain asks the server again.
    /// </summary>
    public class ConnectionProblemsMessage : PhotobookMessage
    {
        public ConnectionProblemsMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_TEXT1)
        {
            AddButton(PredefinedButtonId.TryAgain, Strings.IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_RETRY);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_CONNECTION_PROBLEMS_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// Ok leaves the editor for the store; the caller sets the title.
    /// </summary>
    public class GoToMarketMessage : PhotobookMessage
    {
        public GoToMarketMessage()
            : base(null, Strings.IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_PROMPT)
        {
            AddButton(PredefinedButtonId.Ok, Strings.IDS_PHOTOBOOKPLUGIN_GO_TO_MARKET_OK);
        }
    }

    /// <summary>
    /// DposYes sends a failure report.
    /// </summary>
    public class CreatePhotoProductInternalErrorMessage : PhotobookMessage
    {
        public CreatePhotoProductInternalErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.DposYes, Strings.IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_OK);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_CREATE_INTERNAL_ERROR_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// DposYes sends a failure report.
    /// </summary>
    public class EditPhotoProductInternalErrorMessage : PhotobookMessage
    {
        public EditPhotoProductInternalErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.DposYes, Strings.IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_OK);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_EDIT_INTERNAL_ERROR_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// DposYes sends a failure report.
    /// </summary>
    public class OrderPhotoProductInternalErrorMessage : PhotobookMessage
    {
        public OrderPhotoProductInternalErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.DposYes, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_OK);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_ORDER_INTERNAL_ERROR_MESSAGEBOX_CANCEL);
        }
    }

    /// <summary>
    /// DposYes sends a failure report.
    /// </summary>
    public class ViewPhotoProductInternalErrorMessage : PhotobookMessage
    {
        public ViewPhotoProductInternalErrorMessage()
            : base(Strings.IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TITLE, Strings.IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT1, Strings.IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_TEXT2)
        {
            AddButton(PredefinedButtonId.DposYes, Strings.IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_OK);
            AddButton(PredefinedButtonId.Cancel, Strings.IDS_PHOTOBOOKPLUGIN_VIEW_INTERNAL_ERROR_MESSAGEBOX_CANCEL);
        }
    }
}
