/*
 * Keeps a flat mirror of the canvas object tree from add, remove and change-property messages, and
 * reports when a message contradicts it. The constructor registers three receivers on the
 * manager's message center. Each receiver hands off to ExecuteDebugProcess, which unwraps grouped
 * messages, logs each one in History, then checks it against CurrentStatus and updates that list.
 * An add or remove for a group recurses into its children, so nested objects are tracked with
 * their parent group's id as container. On a contradiction, a report is passed line by line to
 * DebugWriteLine: the error and last received message, then every current entry, then the whole
 * history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Messages;
using ScanCanvas.Misc;

namespace ScanCanvas.DebugUtils
{
    public class TreeDebugManager
    {
        IManager manager;
        /// <summary>
        /// When true, every received message produces the full report, not only inconsistent ones;
        /// as a static readonly false, that branch is skipped.
        /// </summary>
        private static readonly bool shouldAlwaysOutputLog = false;

        /// <summary>
        /// Both received messages (InfoType.ReceiveMessage) and the resulting mirror changes
        /// (InfoType.CurrentStatusChanged) are appended in arrival order; nothing here trims the
        /// list.
        /// </summary>
        public List<MessageInfo> History = new List<MessageInfo>();
        /// <summary>
        /// Entries here always carry MessageType.None and hold one object each, with the id of the
        /// group or layer that contains it.
        /// </summary>
        public List<MessageInfo> CurrentStatus = new List<MessageInfo>();

        public TreeDebugManager(IManager manager)
        {
            this.manager = manager;
            this.SubscribeMessage(manager);
        }

        /// <summary>
        /// Removes the three receivers registered in the constructor when the instance is
        /// finalized.
        /// </summary>
        ~TreeDebugManager()
        {
            this.UnsubscribeMessage(this.manager);
        }

        #region private メソッド

        /// <summary>
        /// Each receiver is registered for a single-object id and its _All counterpart; all three
        /// end up in ExecuteDebugProcess.
        /// </summary>
        private void SubscribeMessage(IManager manager)
        {
            this.manager.MessageCenter.AddReceiver(this.SCObjectAddMessageReceiver,
                (int)SCMessageId.SCObject_Add,
                (int)SCMessageId.SCObject_Add_All);

            this.manager.MessageCenter.AddReceiver(this.SCObjectRemoveMessageReceiver,
                (int)SCMessageId.SCObject_Remove,
                (int)SCMessageId.SCObject_Remove_All);

            this.manager.MessageCenter.AddReceiver(this.SCObjectChangePropertyMessageReceiver,
                (int)SCMessageId.SCObject_ChangeProperty,
                (int)SCMessageId.SCObject_ChangeProperty_All);
        }
        private void UnsubscribeMessage(IManager manager)
        {
            this.manager.MessageCenter.RemoveReceiver(this.SCObjectAddMessageReceiver);
            this.manager.MessageCenter.RemoveReceiver(this.SCObjectRemoveMessageReceiver);
            this.manager.MessageCenter.RemoveReceiver(this.SCObjectChangePropertyMessageReceiver);
        }
        
        private void AddHistory(SCObjectMessage_Base msg)
        {
            this.History.Add(new MessageInfo(msg));
        }

        private void AddToCurrentStatus(SCObjectMessage_Base msg)
        {
            AddToCurrentStatus(msg.Param.SCObject, this.GetContainerId(msg));
        }
        /// <summary>
        /// Example: group 10 added to layer 3 with children 11 and 12 yields entries (10, "3"),
        /// (11, "10") and (12, "10"), plus three Add records in History.
        /// </summary>
        private void AddToCurrentStatus(IScanCanvasObject scObj, string containerId)
        {
            this.CurrentStatus.Add(new MessageInfo(scObj, containerId, MessageType.None, InfoType.CurrentStatusChanged));
            this.History.Add(new MessageInfo(scObj, containerId, MessageType.Add, InfoType.CurrentStatusChanged));

            if (scObj.IsGroup())
            {
                foreach (var item in scObj.AsGroup().Items.Items)
                {
                    AddToCurrentStatus(item, scObj.Id.ToString());
                }
            }
        }
        

        private string GetContainerId(SCObjectMessage_Base msg)
        {
            // Uses the group id if the target container is a group, otherwise the layer id; when
            // it is neither, the null int? turns into an empty string.
            return ((msg.Param.TargetContainer as IGroup)?.Id
                    ?? (msg.Param.TargetContainer as ILayer)?.Id).ToString();
        }

        private void RemoveFromCurrentStatus(SCObjectMessage_Base msg)
        {
            this.RemoveFromCurrentStatus(msg.Param.SCObject, this.GetContainerId(msg));
        }

        private void RemoveFromCurrentStatus(IScanCanvasObject scObj, string containerId)
        {
            // List.Remove goes through MessageInfo.Equals, which compares only Id, so the first
            // entry with that Id is removed whatever its container.
            this.CurrentStatus.Remove(new MessageInfo(scObj, containerId, MessageType.None, InfoType.CurrentStatusChanged));
            this.History.Add(new MessageInfo(scObj, containerId, MessageType.Remove, InfoType.CurrentStatusChanged));

            if (scObj.IsGroup())
            {
                foreach (var item in scObj.AsGroup().Items.Items)
                {
                    RemoveFromCurrentStatus(item, scObj.Id.ToString());
                }
            }
        }

        private void UpdateAndVaridateCurrentStatus(SCObjectMessage_Base msg)
        {
            // Built from the message only to look the object up; Contains matches on Id alone.
            var messageInfo = new MessageInfo(msg);

            if (shouldAlwaysOutputLog)
            {
                this.DebugWriteErrorMessage("メッセージを受信しました");
            }

            switch (messageInfo.MessageType)
            {
                case MessageType.Add:
                    // The object is still added afterwards, so CurrentStatus can then hold two
                    // entries with the same Id.
                    if (this.CurrentStatus.Contains(messageInfo)) this.DebugWriteErrorMessage("既にある要素のAddメッセージが送信されました");
                    this.AddToCurrentStatus(msg);
                    break;
                case MessageType.Remove:
                    // The remove still proceeds and is recorded in History even when the object
                    // was not found.
                    if (!this.CurrentStatus.Contains(messageInfo)) this.DebugWriteErrorMessage("存在しない要素に対してRemoveメッセージが送信されました");
                    this.RemoveFromCurrentStatus(msg);
                    break;
                case MessageType.ChangeProperty:
                    // Change-property messages are only checked against the mirror; they change
                    // neither list.
                    if (!this.CurrentStatus.Contains(messageInfo)) this.DebugWriteErrorMessage("存在しない要素に対してChangePropertyメッセージが送信されました");
                    break;
            }
        }

        #region debug

        private void DebugWriteErrorMessage(string message)
        {
            this.DebugWriteLine("■■■■■↓ Message Start ↓■■■■■");
            this.DebugWriteMessage(message);
            this.DebugWriteBlankLine();

            this.DebugWriteCurrent();
            this.DebugWriteBlankLine();

            this.DebugWriteHistory();

            this.DebugWriteLine("■■■■■↑ Message End ↑■■■■■");
        }

        private void DebugWriteLine(string message)
        {
        }

        private string CreateStateChangedMessage(string message)
        {
            return "CurrentStateChanged:" + message;
        }

        private void DebugWriteBlankLine()
        {
            this.DebugWriteLine("");
        }
        
        private void DebugWriteMessage(string message)
        {
            this.DebugWriteLine("【エラーメッセージ】");
            this.DebugWriteLine(message);
            // Last throws if no received message exists; ExecuteDebugProcess always calls
            // AddHistory before validation, so at least one is there.
            this.DebugWriteLine(this.History.Last(e => e.InfoType == InfoType.ReceiveMessage).ToString());
        }

        private void DebugWriteCurrent()
        {
            this.DebugWriteLine("【現在存在する要素】");

            foreach (var item in this.CurrentStatus)
            {
                this.DebugWriteLine(item.ToString().Replace("Type=Add, ", ""));
            }
        }

        private void DebugWriteHistory()
        {
            this.DebugWriteLine("【履歴】");
            // Iterates a copy so the loop is not broken if History gains entries while the report
            // is written.
            foreach (var item in new List<MessageInfo>(this.History))
            {
                this.DebugWriteLine(item.ToString());
            }
        }
        #endregion

        #region イベント
        private void SCObjectRemoveMessageReceiver(SCMessageBase msg)
        {
            this.ExecuteDebugProcess(msg);
        }

        private void SCObjectAddMessageReceiver(SCMessageBase msg)
        {
            this.ExecuteDebugProcess(msg);
        }

        private void SCObjectChangePropertyMessageReceiver(SCMessageBase msg)
        {
            this.ExecuteDebugProcess(msg);
        }

        /// <summary>
        /// Single-object messages are handled directly, and grouped messages handle each inner
        /// message in order; any other message type is ignored.
        /// </summary>
        private void ExecuteDebugProcess(SCMessageBase msg)
        {
            if (msg is SCObjectMessage_Base)
            {
                this.AddHistory(msg as SCObjectMessage_Base);
                this.UpdateAndVaridateCurrentStatus(msg as SCObjectMessage_Base);
            }
            else if (msg is ISCObjectsInSameGroupMessage)
            {
                foreach (var item in (msg as ISCObjectsInSameGroupMessage).Messages)
                {
                    this.AddHistory(item);
                    this.UpdateAndVaridateCurrentStatus(item);
                }
            }
        }
        #endregion
        #endregion

        #region class

        /// <summary>
        /// One row of History or CurrentStatus; equality is by object Id only.
        /// </summary>
        public class MessageInfo : IEquatable<MessageInfo>
        {
            public MessageType MessageType { get; set; }

            public InfoType InfoType { get; set; }

            public string TargetContainerId { get; set; }
            
            public int Id { get; set; }

            public string Name { get; set; }
            
            public string TargetId { get; set; }

            public string IsInsertAfter { get; set; }

            public MessageInfo(IScanCanvasObject scObj, string targetContainerId, MessageType messageType, InfoType infoType)
            {
                this.MessageType = messageType;
                this.InfoType = infoType;
                this.TargetContainerId = targetContainerId;
                this.Id = scObj.Id;
                this.Name = scObj.Name;
            }

            /// <summary>
            /// Only add messages record the insert target, container and insert-after flag; every
            /// instance built here is marked ReceiveMessage.
            /// </summary>
            public MessageInfo(SCObjectMessage_Base msg)
            {
                if (msg is SCObjectMessage_Add)
                {
                    this.MessageType = MessageType.Add;
                    this.TargetId = msg.Param.Target?.Id.ToString();

                    this.TargetContainerId = ((msg.Param.TargetContainer as IGroup)?.Id.ToString())
                                            ?? (msg.Param.TargetContainer as ILayer)?.Id.ToString();

                    this.IsInsertAfter = msg.Param.IsInsertAfter.ToString();
                }
                else if (msg is SCObjectMessage_Remove)
                {
                    this.MessageType = MessageType.Remove;
                }
                else if (msg is SCObjectMessage_ChangeProperty)
                {
                    this.MessageType = MessageType.ChangeProperty;
                }
                else
                {
                    this.MessageType = MessageType.None;
                }

                this.InfoType = DebugUtils.TreeDebugManager.InfoType.ReceiveMessage;
                this.Id = msg.Param.SCObject.Id;
                this.Name = msg.Param.SCObject.Name;
            }

            public string PrefixMessage { get; set; }

            public override string ToString()
            {
                return (this.InfoType == DebugUtils.TreeDebugManager.InfoType.CurrentStatusChanged && this.MessageType != MessageType.None ? "　└" : string.Empty) +
                    (this.MessageType != MessageType.None ? "InfoType=" + this.InfoType + ", " : string.Empty) +
                    (this.MessageType == MessageType.None ? string.Empty : "MessageType=" + this.MessageType + ", ") +
                    "Id=" + Id + ", " +
                    "Name=" + Name + ", " +
                    (string.IsNullOrEmpty(this.TargetContainerId) ? string.Empty : "ContainerId=" + this.TargetContainerId + ", ") +
                    (string.IsNullOrEmpty(this.TargetId) ? string.Empty : "TargetId=" + TargetId + ", " + "IsInsertAfter=" + this.IsInsertAfter + "");

            }

            public bool Equals(MessageInfo other)
            {
                return other.Id == this.Id;
            }

            public override int GetHashCode()
            {
                return this.TargetContainerId.GetHashCode() ^ Id.GetHashCode();
            }
        }
        #endregion

        #region enum

        /// <summary>
        /// None marks mirror entries in CurrentStatus and messages of an unrecognised type.
        /// </summary>
        public enum MessageType
        {
            None,
            Add,
            Remove,
            ChangeProperty
        }

        public enum InfoType
        {
            ReceiveMessage,
            CurrentStatusChanged
        }
        #endregion
    }
}
