/*
 * Defines the message objects that MessageCenter dispatches. Each message carries an integer Id,
 * which decides both which receivers accept it and whether two messages count as equal. It also
 * carries a MessageType, which Post reads to decide how to queue it. The generic form adds a typed
 * Param and a Result slot. Subclasses fix the Id and type in their constructors.
 */
using System;
using System.Collections.Generic;

namespace ScanCanvas.Messages
{
    public class SCMessageBase
    {
        /// <summary>
        /// Read by MessageCenter.Post. Normal is always queued. Only is queued just when no message
        /// with the same Id is waiting. OnlyUpdate removes any queued message with the same Id and
        /// appends the new one at the end. Send accepts only Normal.
        /// </summary>
        public enum MessageType
        {
            Normal,
            Only,
            OnlyUpdate,
        }

        /// <summary>
        /// Assigned by MessageCenter.InvokeReceiver just before receivers run; while it is null,
        /// ToString prints an empty manager name.
        /// </summary>
        public IManager Manager { get; internal set; }
        public int Id { get; protected set; }
        public MessageType Type { get; protected set; }

        // =======================================================

        protected virtual string ParamToString() { return null; }

        /// <summary>
        /// Declared without override, so it applies only when called through an SCMessageBase-typed
        /// reference. base.ToString() supplies the runtime type name, and a null ParamToString
        /// shows as (unknown).
        /// </summary>
        public string ToString()
        {
            return string.Format(
                "Manager:{0} - {1}({2}, {3}).Param = {4}",
                Manager?.Tag,
                base.ToString(),
                Id.ToString(),
                Type.ToString(),
                ParamToString() ?? "(unknown)"
            );
        }

        /// <summary>
        /// 메시지를 발생시킨 매니저가 현재 가용한지에 대한 검사. 가용하지 않으면 이 메시지에 대해 처리되지 않는다
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public virtual bool IsValid(IManager manager) { return true; }

        /// <summary>
        /// Equality and hashing use only Id, so two messages with the same Id but different Param
        /// values are equal; Post's Only and OnlyUpdate handling depends on this.
        /// </summary>
        public virtual bool Equals(SCMessageBase msg)
        {
            return Id == msg.Id;
        }

        public override bool Equals(object obj)
        {
            var msg = obj as SCMessageBase;
            return msg != null && Equals(msg);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    public class SCMessage<T, U> : SCMessageBase
    {
        public T Param { get; private set; }

        public U Result { get; set; }

        // =======================================================

        protected SCMessage(int id) :
            this(id, default(T), MessageType.Normal)
        { }
        protected SCMessage(int id, T param) :
            this(id, param, MessageType.Normal)
        { }
        protected SCMessage(int id, MessageType type) :
            this(id, default(T), type)
        { }
        /// <summary>
        /// Result starts as default(U), such as 0 or null, until a receiver sets it.
        /// </summary>
        public SCMessage(int id, T param, MessageType type)
        {
            Id = id;
            Type = type;
            Param = param;
            Result = default(U);
        }

        // =======================================================

        protected override string ParamToString()
        {
            // The order of checks matters: a Param implementing several of these interfaces is
            // labelled by the first match, so one that is both an ILayer and an IScanCanvasObject
            // prints as Layer(id).
            if (Param == null)
                return null;
            if (Param is IMultipleObjects)
                return "IMultipleObjects(" + ((IMultipleObjects)Param).Id + ")";
            if (Param is ILayer)
                return "Layer(" + ((ILayer)Param).Id + ")";
            if (Param is IGroup)
                return "Group(" + ((IGroup)Param).Id + ")";
            if (Param is IScanCanvasObject)
                return "ScanCanvasObject(" + ((IScanCanvasObject)Param).Id + ")";
            return null;
        }
    }

    public class SCMessageNoParam<T> : SCMessage<int, T>
    {
        public SCMessageNoParam(int id, int param, MessageType type) :
            base(id, param, type)
        { }
    }

    public class SCMessageNoResult<T> : SCMessage<T, int>
    {
        public SCMessageNoResult(int id, T param, SCMessageBase.MessageType type) :
            base(id, param, type)
        { }
    }

    public class SCMessageNotify : SCMessage<int, int>
    {
        public SCMessageNotify(int id, int param, SCMessageBase.MessageType type) :
            base(id, param, type)
        { }
    }

    public class SCMessageSCObjNoResult : SCMessageNoResult<IScanCanvasObject>
    {
        public SCMessageSCObjNoResult(int id, IScanCanvasObject param, MessageType type) :
            base(id, param, type) { }
    }

    public class SCMessageSCObjectsNoResult : SCMessageNoResult<IList<IScanCanvasObject>>
    {
        public SCMessageSCObjectsNoResult(int id, IList<IScanCanvasObject> param, MessageType type)
            : base(id, param, type) { }
    }
}
