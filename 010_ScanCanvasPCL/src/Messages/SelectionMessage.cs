/*
 * Defines the selection messages, whose IUIFreeFormElementPoint payload is set only by
 * ElementChanged and null in the others. No parameter text is ever logged. The two changed
 * variants are sent as OnlyUpdate, while the rest stay Normal.
 */
using System;
using ScanCanvas.Selection;


namespace ScanCanvas.Messages
{
    /// <summary>
    /// <see cref="Selection"/>メッセージの抽象クラス
    /// </summary>
    public class SelectionMessage_Base : SCMessageNoResult<IUIFreeFormElementPoint>
    {
        protected SelectionMessage_Base(int id, IUIFreeFormElementPoint point) 
            : base(id, point, MessageType.Normal)
        {
        }

        /// <summary>
        /// Returns an empty string, so the point never appears in the message's text form, even
        /// when it is set.
        /// </summary>
        protected override string ParamToString()
        {
            return "";
        }
    }

    /// <summary>
    /// 要素変更メッセージの抽象クラス
    /// </summary>
    public class SelectionMessage_ChangedBase : SelectionMessage_Base
    {
        /// <summary>
        /// The base constructor sets Normal first, and overriding Type afterwards makes CHANGED and
        /// CHANGED_BY_LIBRARY OnlyUpdate messages with no point.
        /// </summary>
        protected SelectionMessage_ChangedBase(int id)
            : base(id, null)
        {
            Type = MessageType.OnlyUpdate;
        }
    }
     
    /// <summary>
    /// 要素変更メッセージ
    /// </summary>
    public class SelectionMessage_Changed : SelectionMessage_ChangedBase
    {
        public SelectionMessage_Changed()
            : base(SelectionMessage.CHANGED)
        {
        }
    }

    /// <summary>
    /// ポイントをクリックしたときのメッセージ
    /// </summary>
    public class SelectionMessage_ElementChanged : SelectionMessage_Base
    {
        /// <summary>
        /// The only selection message that carries a point. Its id, 601, is in the must-post list
        /// along with CHANGED.
        /// </summary>
        public SelectionMessage_ElementChanged(IUIFreeFormElementPoint point)
            : base(SelectionMessage.ELEMENT_CHANGED, point)
        {
        }
    }

    /// <summary>
    /// マウスの右ボタンが押されました
    /// </summary>
    public class SelectionMessage_MouseRightButtonDown
        : SelectionMessage_Base
    {
        public SelectionMessage_MouseRightButtonDown()
            : base(SelectionMessage.MOUSE_RIGHT_DOWN, null)
        {
        }
    }

    /// <summary>
    /// マウスの右ボタンが離されました
    /// </summary>
    public class SelectionMessage_MouseRightButtonUp
        : SelectionMessage_Base
    {
        public SelectionMessage_MouseRightButtonUp()
            : base(SelectionMessage.MOUSE_RIGHT_UP, null)
        {
        }
    }

    /// <summary>
    /// マウスの左ボタンが離されました
    /// </summary>
    public class SelectionMessage_MouseLeftButtonUp
        : SelectionMessage_Base
    {
        public SelectionMessage_MouseLeftButtonUp()
            : base(SelectionMessage.MOUSE_LEFT_UP, null)
        {
        }
    }

    /// <summary>
    /// 要素変更メッセージ
    /// </summary>
    public class SelectionMessage_ChangedByLibray : SelectionMessage_ChangedBase
    {
        /// <summary>
        /// Differs from SelectionMessage_Changed only in its id, 605 instead of 600, so handlers
        /// tell the two apart by Id.
        /// </summary>
        public SelectionMessage_ChangedByLibray()
            : base(SelectionMessage.CHANGED_BY_LIBRARY)
        {
        }
    }

}
