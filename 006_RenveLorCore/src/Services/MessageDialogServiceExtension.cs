/*
 * Extension helpers that turn error codes, plain strings and USB transfer results into MessageData
 * and hand it to IMessageDialogService.Show. The overloads that take a code look up the text
 * through CanvasWorkspaceError and pass it to the string overloads, which add the localised error
 * or warning title; one overload also records the code as an analytics event first. MessageData
 * chains its constructors so each form ends in the four-argument one, with a single OK button as
 * the default. MessageDialogButton maps a ButtonStyle to a style name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// MessageDialogServiceの拡張クラス
    /// </summary>
    public static class MessageDialogServiceExtension
    {
        /// <summary>
        /// Gets the text for the code and sends it through the string overload below, so the dialog
        /// gets the Error type, the error title and one OK button.
        /// </summary>
        public static void ShowError(this IMessageDialogService service, ErrorCode code)
        {
            service.ShowError(CanvasWorkspaceError.Instance.GetMessage(code));
        }

        /// <summary>
        /// エラーを表示し、そのエラーを指定したカテゴリで記録します。
        /// </summary>
        public static void ShowError(this IMessageDialogService service, ErrorCode code, string gaCategory)
        {
            // The analytics event is sent before the dialog is shown. Its label is the code's enum
            // name, its value is 1, and the category string is passed through unchanged.
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(gaCategory, GoogleAnalyticsConsts.GAAction_Error, code.ToString(), 1);
            service.ShowError(code);
        }

        public static void ShowWarning(this IMessageDialogService service, ErrorCode code)
        {
            service.ShowWarning(CanvasWorkspaceError.Instance.GetMessage(code));
        }

        public static void ShowError(this IMessageDialogService service, string msg)
        {
            // The three-argument MessageData constructor adds a single OK button whose action does
            // nothing.
            var messageData = new MessageData(MessageDialogType.Error, Resources.Strings.Resources.MESSAGE_TITLE_ERROR, msg);
            service.Show(messageData);
        }

        public static void ShowWarning(this IMessageDialogService service, string msg)
        {
            var messageData = new MessageData(MessageDialogType.Warning, Resources.Strings.Resources.MESSAGE_TITLE_WARN, msg);
            service.Show(messageData);
        }

        public static void ShowTilingWarning(this IMessageDialogService service, string msg)
        {
            // The fixed Japanese headline becomes the main message and the caller's text goes into
            // DetailMessage, so callers pass only the details.
            string mainMsg = "一部正常に分割ができませんでした。詳細は以下を確認してください";

            var messageData = new MessageData(MessageDialogType.Warning, Resources.Strings.Resources.MESSAGE_TITLE_WARN, mainMsg)
            {
                DetailMessage = msg
            };

            service.Show(messageData);
        }

        public static bool ShowQuestion(this IMessageDialogService service, string title, string msg)
        {
            // Both button actions capture ret. The method returns whatever the last action to run
            // before Show returned wrote, or false if no action ran by then.
            bool ret = false;

            var data = new MessageData(MessageDialogType.Question, title, msg, new List<MessageDialogButton>()
            {
                new MessageDialogButton(Resources.Strings.Resources.BUTTON_TITLE_OK, () => ret = true, ButtonStyle.Postive),
                new MessageDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () => ret = false, ButtonStyle.Normal)
            });
            service.Show(data);

            return ret;
        }

        public static void ShowUsbTransferError(this IMessageDialogService service, TransferStatus status, TransferKind transferKind)
        {
            // Each failure status maps to a pair of codes: the first for TransferKind.Fcm and the
            // second for any other kind. For example, Timeout gives F1027 for Fcm and F1033
            // otherwise.
            switch (status)
            {
                // Success is handled here too: it shows a Checkmark-type dialog with its own title
                // and body and a single OK button.
                case TransferStatus.Success:
                    {
                        string title = Resources.Strings.Resources.LABEL_USB_TRANSFER_FCM_SUCCESS_TITLE;
                        string body = Resources.Strings.Resources.LABEL_USB_TRANSFER_FCM_SUCCESS_BODY;
                        service.Show(new MessageData(MessageDialogType.Checkmark, title, body));
                    }
                    return;

                case TransferStatus.NotAccept:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1024 : ErrorCode.F1030);
                    return;

                case TransferStatus.ConnectionFail:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1025 : ErrorCode.F1031);
                    return;

                case TransferStatus.MultipleConnected:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1026 : ErrorCode.F1032);
                    return;

                case TransferStatus.Timeout:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1027 : ErrorCode.F1033);
                    return;

                case TransferStatus.InvalidInputData:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1028 : ErrorCode.F1034);
                    return;

                case TransferStatus.InternalError:
                    service.ShowError(transferKind == TransferKind.Fcm ? ErrorCode.F1029 : ErrorCode.F1035);
                    return;

                // Any other status shows nothing.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// MessageDialogで表示するデータクラス
    /// </summary>
    public class MessageData
    {
        public MessageDialogType Type { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string DetailMessage { get; set; }
        /// <summary>
        /// Computed on every read. It resolves IImagePathService and maps Type to an image;
        /// Warning, and any type without its own case, gets the warning image.
        /// </summary>
        public string Image
        {
            get
            {
                var srv = CDI.Resolve<IImagePathService>();
                switch (Type)
                {
                    case MessageDialogType.Checkmark:
                        return srv.GetImagePath(ImageResourceTypes.Message_Checkmark);

                    case MessageDialogType.Information:
                        return srv.GetImagePath(ImageResourceTypes.Message_Information);

                    case MessageDialogType.Question:
                        return srv.GetImagePath(ImageResourceTypes.Message_Question);

                    case MessageDialogType.Error:
                        return srv.GetImagePath(ImageResourceTypes.Message_Error);

                    default:
                        return srv.GetImagePath(ImageResourceTypes.Message_Warning);
                }
            }
        }
        public string Style { get; private set; }

        /// <summary>
        /// Set only by the two constructors that take a message list; every other constructor
        /// leaves it null.
        /// </summary>
        public Dictionary<string, string> Messages { get; private set; }
        public List<MessageDialogButton> ButtonList { get; private set; }

        /// <summary>
        /// Every other constructor chains into this one. The button list reference is stored as
        /// passed.
        /// </summary>
        public MessageData(
            MessageDialogType type,
            string title,
            string message,
            List<MessageDialogButton> buttonList)
        {
            Type = type;
            Title = title;
            Message = message;

            ButtonList = buttonList;
        }

        /// <summary>
        /// Converts each ButtonType into a MessageDialogButton through GetButton and keeps the
        /// input order.
        /// </summary>
        public MessageData(
            MessageDialogType type,
            string title,
            string message,
            IEnumerable<ButtonType> buttonList)
            : this(type, title, message, buttonList.Select(GetButton).ToList())
        {
        }

        /// <summary>
        /// Defaults to a single OK button; the string-based ShowError and ShowWarning helpers, the
        /// tiling warning and the transfer success dialog all end here.
        /// </summary>
        public MessageData(
            MessageDialogType type,
            string title,
            string message)
            : this(type, title, message, new[] { ButtonType.OK })
        {
        }

        /// <summary>
        /// Adds the key/value message list on top of the four-argument form.
        /// </summary>
        public MessageData(
            MessageDialogType type,
            string title,
            string message,
            Dictionary<string, string> messageList,
            List<MessageDialogButton> buttonList)
            : this(type, title, message, buttonList)
        {
            this.Messages = messageList;
        }

        /// <summary>
        /// Passes an empty main message, for dialogs that show only the message list.
        /// </summary>
        public MessageData(
            MessageDialogType type,
            string title,
            Dictionary<string, string> messageList,
            IEnumerable<ButtonType> buttonList)
            : this(type, title, string.Empty, messageList, buttonList)
        {
        }

        public MessageData(
            MessageDialogType type,
            string title,
            string message,
            Dictionary<string, string> messageList,
            IEnumerable<ButtonType> buttonList)
            : this(type, title, message, buttonList)
        {
            this.Messages = messageList;
        }

        /// <summary>
        /// Cancel, and any ButtonType without its own case, both produce the Cancel button with the
        /// Normal style. The actions do nothing, so what a press does is up to the dialog service.
        /// </summary>
        private static MessageDialogButton GetButton(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.OK:
                    return new MessageDialogButton(Resources.Strings.Resources.BUTTON_TITLE_OK, () => { }, ButtonStyle.Postive);

                case ButtonType.Cancel:
                default:
                    return new MessageDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () => { }, ButtonStyle.Normal);
            }
        }
    }

    /// <summary>
    /// Describes one dialog button: its title, the action run when it is pressed, and a style name
    /// derived from ButtonStyle.
    /// </summary>
    public class MessageDialogButton
    {
        public string Title { get; }

        public Action PressedAction { get; }

        public string Style { get; }
        /// <summary>
        /// These style names are what IsPositiveButton compares against; only ButtonStyle.Postive
        /// maps to the positive name, and every other style maps to the normal one.
        /// </summary>
        private string PositiveButtonStyle = "PositiveTextButtonStyle";
        private string NormalButtonStyle = "NormalTextButtonStyle";

        public MessageDialogButton(
            string title,
            Action action,
            ButtonStyle style = ButtonStyle.Normal)
        {
            Title = title;
            PressedAction = action;
            Style = style == ButtonStyle.Postive ? PositiveButtonStyle : NormalButtonStyle;
        }

        public bool IsPositiveButton()
        {
            return Style == PositiveButtonStyle;
        }

    }
}
