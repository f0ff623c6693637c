using TORMENEX.Core.Model;
using TORMENEX.Core.Utils.DebugManager;
using RenveLor.Core.Utils;
using ScanCanvas;
using ScanCanvas.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveLor.Core.CanvasDrawMessages
{

    /// <summary>
    /// メッセージを受信しやすくするクラス
    /// </summary>
    public class CanvasDrawMessageReceiver : IDisposable
    {

        /// <summary>
        /// Every wrapper registered through this manager's MessageCenter is also kept in
        /// messageReceiverCallbackList, so Dispose can remove exactly those wrappers.
        /// </summary>
        private Manager scanCanvasManager;

        private string sender;
        private List<ReceiverCallback> messageReceiverCallbackList = new List<ReceiverCallback>();

        /// <summary>Write Debug Information “Send/Receive”</summary>
        private string header = "ReceiveMessage";
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="sender"></param>
        public CanvasDrawMessageReceiver(Manager manager, object sender)
        {
            this.scanCanvasManager = manager;
            // Only the last dotted segment is kept for debug output. For a type that does not
            // override ToString, this is its short class name. A null sender throws here.
            this.sender = this.GetClassNameWithoutNameSpace(sender.ToString());
        }

        /// <summary>
        /// Delete the namespace part of the class name and return it
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        private string GetClassNameWithoutNameSpace(string className)
        {
            //"RenveLor.Core.ViewModels.SelectionViewModel" return "SelectionViewModel"
            var items = className.Split('.');
            // A string with no dot comes back whole, because Split then yields a single element.
            return items[items.Length - 1];
        }

        /// <summary>
        /// Check that the contents of the received message match the received type T. TRUE is returned when the type T match.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="msg"></param>
        /// <returns></returns>
        private ResultAndValue<T> ValidateReceiveMessage<T>(SCMessageBase msg) where T : class
        {
            // The "as" cast never throws. A message of another type yields null, and the caller
            // then skips it silently.
            var tempMsg = msg as T;

            if (tempMsg != null)
            {
                return new ResultAndValue<T>(true, tempMsg);
            }
            else
            {
                return new ResultAndValue<T>(false, null);
            }
        }

        /// <summary>
        /// Output receive message to the console.  value is receive message.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        private void DebugWriteLine<T>(T value)
        {
            string printTypeName = this.GetClassNameWithoutNameSpace(typeof(T).ToString());

            if (value is SCObjectMessage_Base)
            {
                DebugManager.Instance.WriteLineWithSeparator(new object[] { header, sender, printTypeName, DebugUtil.GetSCObjectMessage_Base(value as SCObjectMessage_Base) });
            }
            else
            {
                DebugManager.Instance.WriteLineWithSeparator(new object[] { header, sender, printTypeName });
            }
        }

        /// <summary>
        /// Output comment to the console.
        /// </summary>
        /// <param name="comment"></param>
        private void DebugWriteLine(string comment)
        {
            DebugManager.Instance.WriteLineWithSeparator(new object[] {header, sender, comment });
        }

        /// <summary>
        /// Receive a message. callback is executed when the message type is T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="receiverCallBack"></param>
        /// <param name="acceptable"></param>
        public void AddReceiverWithValidation<T>(Action<T> receiverCallBack, int acceptable) where T : class
        {
            // The user callback is wrapped so that type checking and logging run first. The
            // wrapper, not receiverCallBack, is what gets registered and later removed.
            ReceiverCallback callback = new ReceiverCallback(msg =>
            {
                var result = this.ValidateReceiveMessage<T>(msg);

                if (result.Result == true)
                {
                    this.DebugWriteLine(result.Value);
                    // A null callback is allowed; matching messages are then only logged.
                    receiverCallBack?.Invoke(result.Value);
                }
            });

            this.scanCanvasManager.MessageCenter.AddReceiver(callback, acceptable);
            // Stored so that Dispose can pass the same delegate instance to RemoveReceiver.
            this.messageReceiverCallbackList.Add(callback);
        }

        /// <summary>
        /// Receives a message without validating the message type.
        /// </summary>
        /// <param name="receiverCallBack"></param>
        /// <param name="acceptables"></param>
        public void AddReceiverWithoutValidation(ReceiverCallback receiverCallBack, params int[] acceptables)
        {
            ReceiverCallback callback = new ReceiverCallback(msg =>
            {
                // Logs the accepted numbers, not the number of the message actually received.
                this.DebugWriteLine("MessageNo is " + string.Join(" or ", acceptables));
                receiverCallBack?.Invoke(msg);
            });

            this.scanCanvasManager.MessageCenter.AddReceiver(callback, acceptables);
            this.messageReceiverCallbackList.Add(callback);
        }


        /// <summary>
        /// Release the receiver that was added
        /// </summary>
        public void Dispose()
        {
            // The list is not cleared, so a second Dispose issues the same removals again.
            foreach (var callback in this.messageReceiverCallbackList)
            {
                this.scanCanvasManager.MessageCenter.RemoveReceiver(callback);
            }
        }
    }
}
