/*
 * Wraps a ChangePropOperation in a message: the base class hands it to the base message with an id
 * and MessageType.Normal, keeps it for callers and prints it as the parameter text, while the
 * change-property subclass fixes the id and adds the operation to equality and hashing.
 */
using System;
using ScanCanvas.Selection;

namespace ScanCanvas.Messages
{
    /// <summary>
    /// <see cref="SelectionGroup"/>からPostされるメッセージの抽象クラス
    /// </summary>
    public class SelectionGroupMessage_Base : SCMessageNoResult<ChangePropOperation>
    {
        public ChangePropOperation Operation { get; private set; }
        protected SelectionGroupMessage_Base(int id, ChangePropOperation op) 
            : base(id, op, MessageType.Normal)
        {
            Operation = op;
        }

        protected override string ParamToString()
        {
            return Operation.ToString();
        }
    }

    /// <summary>
    /// SCObject変更メッセージ
    /// </summary>
    public class SelectionGroupMessage_ChangeProperty : SelectionGroupMessage_Base
    {
        public SelectionGroupMessage_ChangeProperty(ChangePropOperation op)
            : base(SelectionGroupMessage.CHANGE_PROPERTY, op)
        {
        }

        /// <summary>
        /// If msg is not this subclass, only the base comparison decides; otherwise the operations
        /// must also match.
        /// </summary>
        public override bool Equals(SCMessageBase msg)
        {
            bool ret = base.Equals(msg);
            var changeProp = msg as SelectionGroupMessage_ChangeProperty;
            if (changeProp == null)
            {
                return ret;
            }
            return ret && changeProp.Operation == Operation;
        }

        public override int GetHashCode()
        {
            // XOR merges both hashes, so messages equal under Equals hash alike.
            return base.GetHashCode() ^ Operation.GetHashCode();
        }
    }

}
