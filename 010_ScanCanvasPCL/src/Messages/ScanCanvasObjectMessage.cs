/*
 * Builds and dispatches the messages that report objects added to, removed from or changed in the
 * canvas tree. SCObjectContainerUtils keeps a static list of the ids whose add was sent and not
 * yet removed. Every add or remove helper sends through manager.MessageCenter only after changing
 * that list, so repeating an add or remove for the same id sends nothing the second time. The
 * message classes wrap their payload in SCObjInfo or in a list of per-object messages. Their
 * IsValid overrides consult the tree and the same id list, so a property change is valid only for
 * an object whose add was recorded.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Group;
using System.Linq;

namespace ScanCanvas.Messages
{
    /// <summary>
    /// SCObjectのメッセージの送信と同期を行うクラス。
    /// 同期に対する安全性は未チェック。
    /// </summary>
    public class SCObjectContainerUtils
    {
        /// <summary>
        /// Ids of the objects currently registered as added. The list is static, so every manager
        /// shares it, and each lookup uses IndexOf, which is linear in the number of registered
        /// objects.
        /// </summary>
        private static List<int> mObjectIds = new List<int>();

        /// <summary>
        /// Resolves where obj sits before sending. FindContainerAndBro may replace container
        /// through ref and supplies the sibling bro and whether obj goes after it. The
        /// five-argument overload then does the registration and the send. manager must be
        /// non-null, since GroupImpl is read before any check.
        /// </summary>
        public static void SendAddMessage(IManager manager, IBaseSCObjectContainer container, IScanCanvasObject obj)
        {
            // While the group implementation reports Processing, nothing is registered or sent.
            if (manager.GroupImpl.Processing)
            {
                return;
            }
            IScanCanvasObject bro;
            bool isInserAfter;
            manager.ObjectZIndexImpl.FindContainerAndBro(obj, ref container, out bro, out isInserAfter);
            SendAddMessage(manager, container, bro, obj, isInserAfter);
        }

        /// <summary>
        /// Registers obj.Id and returns true. When the id is already present it returns false and
        /// changes nothing, which is what suppresses a second add message for the same object.
        /// </summary>
        private static bool AddObj(IScanCanvasObject obj)
        {
            if (mObjectIds.IndexOf(obj.Id) > -1)
            {
                return false;
            }
            mObjectIds.Add(obj.Id);
            return true;
        }

        /// <summary>
        /// Unregisters obj.Id. It returns false when the id was never registered or was already
        /// removed, which suppresses duplicate remove messages.
        /// </summary>
        private static bool RemoveObj(IScanCanvasObject obj)
        {
            var index = mObjectIds.IndexOf(obj.Id);
            if (index < 0)
            {
                return false;
            }
            mObjectIds.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Read by SCObjectMessage_ChangeProperty.IsValid to reject property changes for objects
        /// not registered here.
        /// </summary>
        public static bool CheckExists(IScanCanvasObject obj)
        {
            return mObjectIds.IndexOf(obj.Id) > -1;
        }

        public static void SendAddMessage(IManager manager, IBaseSCObjectContainer container, IScanCanvasObject bro, IScanCanvasObject obj, bool isInsertAfter)
        {
            // A null manager skips this check and still registers the ids below, but the final
            // send is skipped. The object then counts as added without any message.
            if (manager != null && !manager.MessageCenter.Enabled)
            {
                return;
            }
            // Registering obj first means a repeat call for the same id returns here, before the
            // container is passed on or nested objects are visited.
            if (!AddObj(obj))
            {
                return;
            }
           
            GroupManager.DeleteCircularReference(container as IGroup);
            // When obj is a group, every object CheckNestedObject visits is registered too. Later
            // add calls for those children then stop at AddObj instead of sending their own
            // message. The callback returns true for each object.
            GroupManager.CheckNestedObject(obj.AsGroup(), scobj => { AddObj(scobj); return true; });
            // Without a sibling, the insert-after flag has nothing to refer to and is reset; for
            // example, bro null with isInsertAfter true sends false.
            if (bro == null)
            {
                isInsertAfter = false;
            }
            if (manager != null)
            {
                manager.MessageCenter.Send(new SCObjectMessage_Add(obj, container, bro, isInsertAfter));
            }
        }

        /// <summary>
        /// Mirrors the add path. A null or disabled manager, or Processing, returns before the id
        /// list changes, so the object stays registered in those cases.
        /// </summary>
        public static void SendRemoveMessage(IManager manager, IBaseSCObjectContainer container, IScanCanvasObject obj)
        {
            if (manager == null || !manager.MessageCenter.Enabled)
            {
                return;
            }
            if (manager.GroupImpl.Processing)
            {
                return;
            }
            if (!RemoveObj(obj))
            {
                return;
            }
            // Nested objects are unregistered as well, so a later re-add of the group registers
            // them again. The message names only obj, with no target sibling and the flag false.
            GroupManager.CheckNestedObject(obj.AsGroup(), scobj => { RemoveObj(scobj); return true; });
            manager.MessageCenter.Send(new SCObjectMessage_Remove(obj, container, null, false));

        }

        /// <summary>
        /// Registers and sends without the Enabled and Processing checks and without
        /// FindContainerAndBro, so the caller supplies the final container and sibling.
        /// isInsertAfter is passed on as given, even when bro is null. manager must be non-null.
        /// </summary>
        public static void FastSendAddMessage(IManager manager, IBaseSCObjectContainer container, IScanCanvasObject obj, IScanCanvasObject bro, bool isInsertAfter)
        {
            if (!AddObj(obj))
            {
                return;
            }
            GroupManager.CheckNestedObject(obj.AsGroup(), scobj => { AddObj(scobj); return true; });
            manager.MessageCenter.Send(new SCObjectMessage_Add(obj, container, bro, isInsertAfter));
        }

        public static void FastSendAddMessage(IManager manager, IBaseSCObjectContainer container, IList<IScanCanvasObject> objs, IScanCanvasObject bro, bool isInsertAfter)
        {
            // Where(AddObj) registers ids as a side effect while filtering, and ToList runs the
            // filter once; an id repeated in objs passes only the first time. For example, ids [5,
            // 7, 5] with 7 already registered give insertables [5]. This overload does not
            // register the nested objects of groups.
            var insertables = objs.Where(AddObj).ToList();
            // When no object is new, no message is sent. Otherwise all accepted objects go out
            // together in one grouped add message that shares container, bro and flag.
            if (insertables.Count == 0)
            {
                return;
            }
            manager.MessageCenter.Send(new SCObjectsInSameGroupMessage_Add(insertables, container, bro, isInsertAfter));
        }

        public static void FastSendRemoveMessage(IManager manager, IBaseSCObjectContainer container, IScanCanvasObject obj)
        {
            if (!RemoveObj(obj))
            {
                return;
            }
            GroupManager.CheckNestedObject(obj.AsGroup(), scobj => { RemoveObj(scobj); return true; });
            manager.MessageCenter.Send(new SCObjectMessage_Remove(obj, container, null, false));
        }

        public static void FastSendRemoveMessage(IManager manager, IBaseSCObjectContainer container, IList<IScanCanvasObject> objs)
        {
            // Removal uses the same filter: only ids currently registered pass, and each is
            // unregistered as it passes. For example, [3, 3] with 3 registered yields [3].
            var removables = objs.Where(RemoveObj).ToList();
            if (removables.Count == 0)
            {
                return;
            }
            manager.MessageCenter.Send(new SCObjectsInSameGroupMessage_Remove(removables, container, null, false));
        }
    }

    /// <summary>
    /// <see cref="SCObjectImplementerForHierarchy"/>のメッセージの抽象クラス。
    /// </summary>
    public class SCObjectImplementerMessage_Base : SCMessageSCObjNoResult
    {
        /// <summary>
        /// Fixes the message type to Normal for the implementer messages, which carry only the
        /// object.
        /// </summary>
        protected SCObjectImplementerMessage_Base(int id, IScanCanvasObject obj)
            : base(id, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// アップデートを要求するメッセージ
    /// </summary>
    public class SCObjectImplementerMessage_Update : SCObjectImplementerMessage_Base
    {
        public SCObjectImplementerMessage_Update(IScanCanvasObject obj)
            : base(SCObjectImplementerMessage.UPDATE, obj)
        {
        }
    }

    /// <summary>
    /// Payload of the single-object messages: the object, the container and sibling it is placed
    /// relative to, and the insert-after flag. SCObjectMessage_ChangeProperty sets Message back to
    /// itself so ToString can add that message's ParamStr.
    /// </summary>
    public class SCObjInfo
    {
        public IScanCanvasObject SCObject { get; private set; }
        public IBaseSCObjectContainer TargetContainer { get; private set; }
        public IScanCanvasObject Target { get; private set; }
        public bool IsInsertAfter { get; private set; }
        public SCObjectMessage_Base Message { get; set; }

        public SCObjInfo(IScanCanvasObject obj, IBaseSCObjectContainer targetContainer, IScanCanvasObject target, bool isInsertAfter)
        {
            SCObject = obj;
            TargetContainer = targetContainer;
            Target = target;
            IsInsertAfter = isInsertAfter;
        }

        /// <summary>
        /// Used by messages that need no placement; container and target stay null and the flag is
        /// false.
        /// </summary>
        public SCObjInfo(IScanCanvasObject obj)
            : this(obj, null, null, false)
        {
        }

        public virtual string ToString()
        {
            // The container id comes from ILayer when the container is one, otherwise from a cast
            // to IGroup. TargetContainer must therefore be null, an ILayer or an IGroup for the
            // format to succeed without an exception.
            var container = TargetContainer as ILayer;
            string ret = string.Format(
                "ScanCanvasObject({0}), TargetContainer({1}), Target({2}), IsInsertAfter({3})",
                SCObject?.Id, container != null ? container.Id : ((IGroup)TargetContainer)?.Id, Target?.Id, IsInsertAfter);

            // Message is set only by property-change messages, which append their operation as ",
            // Operation(...)".
            if (Message != null)
            {
                ret += Message.ParamStr;
            }
            return ret;
        }
    }

    /// <summary>
    /// <see cref="ScanCanvasObject"/>からPostされるメッセージの抽象クラス
    /// </summary>
    public class SCObjectMessage_Base : SCMessageNoResult<SCObjInfo>
    {
        /// <summary>
        /// Extra text appended by SCObjInfo.ToString; it stays null unless a subclass assigns it.
        /// </summary>
        public string ParamStr { get; protected set; }

        protected SCObjectMessage_Base(int id, IScanCanvasObject obj, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
            : base(id, new SCObjInfo(obj, container, target, isInsertAfter), MessageType.Normal)
        {
        }

        protected SCObjectMessage_Base(int id, IScanCanvasObject obj)
            : base(id, new SCObjInfo(obj), MessageType.Normal)
        {
        }

        protected SCObjectMessage_Base(int id, IScanCanvasObject obj, MessageType type)
            : base(id, new SCObjInfo(obj), type)
        {
        }

        /// <summary>
        /// Delegates to SCObjInfo.ToString, which is the method reached because Param is typed as
        /// SCObjInfo.
        /// </summary>
        protected override string ParamToString()
        {
            return Param.ToString();
        }

        private bool ExistsInContainer(IManager manager)
        {
            var container = manager.FindContainer(Param.SCObject);
            if (container == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An object with NeedMessage false never yields a valid message. REMOVE skips the tree
        /// lookup; every other id requires manager.ExistInTree to find the object.
        /// </summary>
        public override bool IsValid(IManager manager)
        {
            if (!Param.SCObject.NeedMessage)
            {
                return false;
            }
            if (Id == SCObjectMessage.REMOVE)
            {
                return true;
            }
            return manager.ExistInTree(Param.SCObject);
        }

    }

    /// <summary>
    /// 生成メッセージ
    /// </summary>
    public class SCObjectMessage_Create : SCObjectMessage_Base
    {
        public SCObjectMessage_Create(IScanCanvasObject obj)
            : base(SCObjectMessage.CREATE, obj)
        {
        }
    }

    /// <summary>
    /// 追加メッセージ
    /// </summary>
    public class SCObjectMessage_Add : SCObjectMessage_Base
    {
        public SCObjectMessage_Add(IScanCanvasObject obj, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
            : base(SCObjectMessage.ADD, obj, container, target, isInsertAfter)
        {
        }
    }

    /// <summary>
    /// 削除メッセージ
    /// </summary>
    public class SCObjectMessage_Remove : SCObjectMessage_Base
    {
        public SCObjectMessage_Remove(IScanCanvasObject obj, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
            : base(SCObjectMessage.REMOVE, obj, container, target, isInsertAfter)
        {
        }
    }

    /// <summary>
    /// プロパティ変更メッセージ
    /// </summary>
    public class SCObjectMessage_ChangeProperty : SCObjectMessage_Base
    {
        /// <summary>
        /// どのプロパティを変更したかを判定するために使用する
        /// </summary>
        public ChangePropOperation Op { get; private set; }

        /// <summary>
        /// Uses the OnlyUpdate type. The constructor links Param back to this message and fills
        /// ParamStr, so the text form shows the operation after the object fields.
        /// </summary>
        public SCObjectMessage_ChangeProperty(IScanCanvasObject obj, ChangePropOperation op)
            : base(SCObjectMessage.CHANGE_PROPERTY, obj, MessageType.OnlyUpdate)
        {
            Op = op;
            Param.Message = this;
            ParamStr = ", Operation(" + Op + ")";
        }

        /// <summary>
        /// Against another property-change message, equality also needs the same object reference
        /// and the same Op. Against any other message type, the base result is returned alone.
        /// </summary>
        public override bool Equals(SCMessageBase msg)
        {
            bool ret = base.Equals(msg);
            var changeProp = msg as SCObjectMessage_ChangeProperty;
            if (changeProp == null)
            {
                return ret;
            }
            return ret && changeProp.Param.SCObject == Param.SCObject && changeProp.Op == Op;
        }

        public override int GetHashCode()
        {
            // XORs the base hash with the hash of the object's Id and of Op. Two messages equal
            // under Equals therefore hash alike, as long as the same object reference keeps one
            // Id.
            return base.GetHashCode() ^ Param.SCObject.Id.GetHashCode() ^ Op.GetHashCode();
        }

        public override bool IsValid(IManager manager)
        {
            // Replaces the base check and does not consult NeedMessage. The object must be in the
            // tree and still registered in SCObjectContainerUtils, so changes to an object whose
            // add was never recorded, or that was removed, are invalid.
            return manager.ExistInTree(Param.SCObject) && SCObjectContainerUtils.CheckExists(Param.SCObject);
        }
    }

    /// <summary>
    /// Carries a list of per-object messages under one id; T fixes which single-object message type
    /// fills it.
    /// </summary>
    public class SCObjectsInSameGroupMessage_Base<T> : SCMessageNoResult<IList<T>>, ISCObjectsInSameGroupMessage where T : SCObjectMessage_Base
    {
        protected SCObjectsInSameGroupMessage_Base(int id, IList<T> param, MessageType type)
            : base(id, param, type)
        {
        }

        /// <summary>
        /// Exposes the list as base-typed messages through IEnumerable covariance, without building
        /// a new collection.
        /// </summary>
        public IEnumerable<SCObjectMessage_Base> Messages
        {
            get { return Param; }
        }
    }

    /// <summary>
    /// 追加メッセージ
    /// </summary>
    public class SCObjectsInSameGroupMessage_Add : SCObjectsInSameGroupMessage_Base<SCObjectMessage_Add>
    {
        private static IList<SCObjectMessage_Add> CreateMessages(IList<IScanCanvasObject> objs, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
        {
            // Creates one message per object, all sharing the same container, target and flag.
            return objs.Select(obj => new SCObjectMessage_Add(obj, container, target, isInsertAfter)).ToList();
        }

        public SCObjectsInSameGroupMessage_Add(IList<IScanCanvasObject> objs, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
            : base(SCObjectMessage.ADD_ITEMS_IN_SAME_GROUP, CreateMessages(objs, container, target, isInsertAfter), MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 削除メッセージ
    /// </summary>
    public class SCObjectsInSameGroupMessage_Remove : SCObjectsInSameGroupMessage_Base<SCObjectMessage_Remove>
    {
        private static IList<SCObjectMessage_Remove> CreateMessages(IList<IScanCanvasObject> objs, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
        {
            return objs.Select(obj => new SCObjectMessage_Remove(obj, container, target, isInsertAfter)).ToList();
        }

        public SCObjectsInSameGroupMessage_Remove(IList<IScanCanvasObject> objs, IBaseSCObjectContainer container, IScanCanvasObject target, bool isInsertAfter)
            : base(SCObjectMessage.REMOVE_ITEMS_IN_SAME_GROUP, CreateMessages(objs, container, target, isInsertAfter), MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// プロパティ変更メッセージ
    /// </summary>
    public class SCObjectsInSameGroupMessage_ChangeProperty : SCObjectsInSameGroupMessage_Base<SCObjectMessage_ChangeProperty>
    {
        private static IList<SCObjectMessage_ChangeProperty> CreateMessages(IList<IScanCanvasObject> objs, ChangePropOperation op)
        {
            // ToList matters here, because IsValid casts Param back to
            // List<SCObjectMessage_ChangeProperty> to refill it.
            return objs.Select(obj => new SCObjectMessage_ChangeProperty(obj, op)).ToList();
        }

        /// <summary>
        /// どのプロパティを変更したかを判定するために使用する
        /// </summary>
        public ChangePropOperation Op { get; private set; }

        public SCObjectsInSameGroupMessage_ChangeProperty(IList<IScanCanvasObject> objs, ChangePropOperation op)
            : base(SCObjectMessage.CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP, CreateMessages(objs, op), MessageType.OnlyUpdate)
        {
            Op = op;
        }

        public override bool Equals(SCMessageBase msg)
        {
            bool ret = base.Equals(msg);
            var changeProp = msg as SCObjectsInSameGroupMessage_ChangeProperty;
            if (changeProp == null)
            {
                return ret;
            }
            // SequenceEqual compares the two lists element by element, in order, using each inner
            // message's Equals. The same objects in a different order are therefore unequal.
            return ret && changeProp.Param.SequenceEqual(Param) && changeProp.Op == Op;
        }

        public override int GetHashCode()
        {
            // Folds the inner hashes from seed 17 as h * 31 + hash, unchecked so that overflow
            // wraps instead of throwing. For inner hashes a and b the fold is (17 * 31 + a) * 31 +
            // b, which is then XORed with the base and Op hashes.
            return base.GetHashCode() ^ Param.Aggregate(17, (h, m) => unchecked(h * 31 + m.GetHashCode())) ^ Op.GetHashCode();
        }

        /// <summary>
        /// This validity check also rewrites the payload: when the surviving messages pass, the
        /// invalid inner messages are dropped.
        /// </summary>
        public override bool IsValid(IManager manager)
        {
            // ToList copies the valid messages into a separate list, so clearing Param below does
            // not empty it.
            var validMessages = Param.Where(msg => msg.IsValid(manager)).ToList();
            if (validMessages.Count == 0)
            {
                return false;
            }
            // The container of the first valid object is taken as the parent. Every other valid
            // object must be a direct item of that container's Items.Items; otherwise the whole
            // message is rejected and Param is left unchanged.
            var parent = manager.FindContainer(validMessages[0].Param.SCObject);
            if(!validMessages.All(msg => parent.Items.Items.Contains(msg.Param.SCObject)))
            {
                return false;
            }
            // Param now holds only the valid messages. For example, three messages where one
            // object is no longer in the tree leave two.
            Param.Clear();
            (Param as List<SCObjectMessage_ChangeProperty>).AddRange(validMessages);
            return true;
        }
    }

    /// <summary>
    /// コントロール確認変更前プレビューメッセージ
    /// </summary>
    public class SCObjectMessage_PreviewBase
        : SCMessage<IScanCanvasObject, bool>
    {
        /// <summary>
        /// The bool result type lets a handler answer the request. Both ids built on this base,
        /// CAN_LOCK and PREVIEW_CHANGE_PROPERTY, are in the must-send list.
        /// </summary>
        public SCObjectMessage_PreviewBase(int id, IScanCanvasObject obj)
            : base(id, obj, SCMessageBase.MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// コントロールを確認する
    /// </summary>
    public class SCObjectMessage_CanLock : SCObjectMessage_PreviewBase
    {
        public bool IsLock { get; set; }

        public SCObjectMessage_CanLock(IScanCanvasObject obj)
            : base(SCObjectMessage.CAN_LOCK, obj)
        {
        }
    }

    /// <summary>
    /// プロパティ変更前プレビューメッセージ
    /// </summary>
    public class SCObjectMessage_PreviewChangeProperty
        : SCObjectMessage_PreviewBase
    {
        /// <summary>
        /// Later members alias earlier ones: MoveObjectEnd equals Move (0), ResizeEditmodeEnd
        /// equals Stretch (1) and RotateEditmodeEnd equals Rotate (2). RotateObjectEnd and
        /// ResizeObjectEnd take 4 and 5, after PropertyChange (3). Aliased names compare equal, so
        /// a switch cannot list both Move and MoveObjectEnd as cases.
        /// </summary>
        public enum Operation
        {
            Move,		///< 位置
            Stretch,	///< 伸長
            Rotate,		///< 回転
            PropertyChange, ///< プロパティの変更
            RotateObjectEnd, ResizeObjectEnd, ResizeEditmodeEnd = Stretch, MoveObjectEnd = Move, RotateEditmodeEnd = Rotate,
        };

        public Operation Op { get; }

        public SCObjectMessage_PreviewChangeProperty(IScanCanvasObject obj, Operation op)
            : base(SCObjectMessage.PREVIEW_CHANGE_PROPERTY, obj)
        {
            Op = op;
        }
    }

    /// <summary>
    /// マウスの右ボタンが押されました
    /// </summary>
    public class SCObjectMessage_MouseRightButtonDown
        : CanvasMessage_Base
    {
        /// <summary>
        /// These four mouse messages use the canvas message base but carry the object-block ids 206
        /// to 209, not the CanvasMessage ids.
        /// </summary>
        public SCObjectMessage_MouseRightButtonDown()
            : base(SCObjectMessage.MOUSE_RIGHT_DOWN)
        {
        }
    }

    /// <summary>
    /// マウスの右ボタンが離されました
    /// </summary>
    public class SCObjectMessage_MouseRightButtonUp
        : CanvasMessage_Base
    {
        public SCObjectMessage_MouseRightButtonUp()
            : base(SCObjectMessage.MOUSE_RIGHT_UP)
        {
        }
    }

    /// <summary>
    /// マウスの左ボタンが押されました
    /// </summary>
    public class SCObjectMessage_MouseLeftButtonDown
        : CanvasMessage_Base
    {
        public SCObjectMessage_MouseLeftButtonDown()
            : base(SCObjectMessage.MOUSE_LEFT_DOWN)
        {
        }
    }

    /// <summary>
    /// マウスの左ボタンが離されました
    /// </summary>
    public class SCObjectMessage_MouseLeftButtonUp
        : CanvasMessage_Base
    {
        public SCObjectMessage_MouseLeftButtonUp()
            : base(SCObjectMessage.MOUSE_LEFT_UP)
        {
        }
    }

    /// <summary>
    /// 移動開始メッセージ
    /// </summary>
    public class SCObjectMessage_MoveStart
        : SCMessageSCObjNoResult
    {
        /// <summary>
        /// The start and end pairs for move, rotate and stretch carry only the object, with ids 210
        /// to 215 and the Normal type.
        /// </summary>
        public SCObjectMessage_MoveStart(IScanCanvasObject obj)
            : base(SCObjectMessage.MOVE_START, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 移動終了メッセージ
    /// </summary>
    public class SCObjectMessage_MoveEnd
        : SCMessageSCObjNoResult
    {
        public SCObjectMessage_MoveEnd(IScanCanvasObject obj)
            : base(SCObjectMessage.MOVE_END, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 回転開始メッセージ
    /// </summary>
    public class SCObjectMessage_RotateStart
        : SCMessageSCObjNoResult
    {
        public SCObjectMessage_RotateStart(IScanCanvasObject obj)
            : base(SCObjectMessage.ROTATE_START, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 回転終了メッセージ
    /// </summary>
    public class SCObjectMessage_RotateEnd
        : SCMessageSCObjNoResult
    {
        public SCObjectMessage_RotateEnd(IScanCanvasObject obj)
            : base(SCObjectMessage.ROTATE_END, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 変形開始メッセージ
    /// </summary>
    public class SCObjectMessage_StretchStart
        : SCMessageSCObjNoResult
    {
        public SCObjectMessage_StretchStart(IScanCanvasObject obj)
            : base(SCObjectMessage.STRETCH_START, obj, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// 変形終了メッセージ
    /// </summary>
    public class SCObjectMessage_StretchEnd
        : SCMessageSCObjNoResult
    {
        public SCObjectMessage_StretchEnd(IScanCanvasObject obj)
            : base(SCObjectMessage.STRETCH_END, obj, MessageType.Normal)
        {
        }
    }
}
