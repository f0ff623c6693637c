/*
 * Assigns every canvas message an integer id, grouped into one class per sender. Each class owns a
 * block that starts at its BASE: 100, 200 and so on up to 1700, then 9000, 10000, 10100 and 10200.
 * MessageBase holds the shared helpers. Two fixed id lists decide whether a message must be posted
 * or must be sent, and GetAllMessage expands a block into the full id array that each class
 * exposes as All. The constants are plain ints, so the same name can mean different ids in
 * different classes, and a message object is matched against these lists only through its Id.
 */
using System;
using System.Linq;

namespace ScanCanvas.Messages
{
    /// <summary>
    /// Logクラスメッセージの定義を行うクラス。
    /// ここで定義しないメッセージはNGとします。
    /// </summary>
    public class MessageBase
    {
        /// <summary>
        /// Ids that IsMustPost reports as must-post. The set mixes ids from the selection, layer
        /// and object blocks, so membership is checked by value and not by the class the id came
        /// from.
        /// </summary>
        private static int[] mMustPosts = new int[]
        {
            SelectionMessage.CHANGED,
            SelectionMessage.ELEMENT_CHANGED,
            LayerMessages.CHANGE_PROPERTY,
            SCObjectMessage.CHANGE_PROPERTY,
        };

        /// <summary>
        /// Ids that IsMustSend reports as must-send. Both come from the object block, and their
        /// message classes derive from a preview base whose result type is bool.
        /// </summary>
        private static int[] mMustSends = new int[]
        {
            SCObjectMessage.CAN_LOCK,
            SCObjectMessage.PREVIEW_CHANGE_PROPERTY
        };

        /// <summary>
        /// Linear search of msg.Id in the must-post list; any other id, from any block, returns
        /// false. msg must be non-null, since Id is read without a check.
        /// </summary>
        public static bool IsMustPost(SCMessageBase msg)
        {
            return mMustPosts.Contains(msg.Id);
        }

        /// <summary>
        /// Same lookup against the must-send list. The two shown lists share no id, so no message
        /// is reported as both must-post and must-send.
        /// </summary>
        public static bool IsMustSend(SCMessageBase msg)
        {
            return mMustSends.Contains(msg.Id);
        }

        /// <summary>
        /// Returns a new empty array on every call.
        /// </summary>
        protected static int[] GetMustPostMessages()
        {
            return new int [0];
        }

        /// <summary>
        /// Builds the inclusive range first..last with count last - first + 1, so
        /// GetAllMessage(200, 218) yields the 19 ids 200 through 218. With last = first - 1 the
        /// array is empty; with last smaller still, the negative count makes Enumerable.Range throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected static int[] GetAllMessage(int first, int last)
        {
            return Enumerable.Range(first, last - first + 1).ToArray();
        }

        /// <summary>
        /// Linear Contains over the given array, usually one of the All arrays. For example,
        /// Exists(SCObjectMessage.All, 205) is true and Exists(GroupMessage.All, 205) is false.
        /// </summary>
        public static bool Exists(int[] messages, int msg)
        {
            return messages.Contains(msg);
        }
    }

    #region PreDefined MessageClasses

    /// <summary>
    /// <see cref="Layer.LayerManager"/>からPost(Send)するメッセージ。
    /// </summary>
    public class LayerMessages : MessageBase
    {
        /// <summary>
        /// BASE equals the first public id of the block. All starts its range here, so the first
        /// constant must stay equal to BASE.
        /// </summary>
        private const int BASE = 100;   ///< ベース番号
        public const int CREATE = 100;  ///< 生成
        public const int ADD = 101;     ///< 要素追加
        public const int REMOVE =102;   ///< 要素削除
        /// <summary>
        /// This id, 103, is in MessageBase's must-post list.
        /// </summary>
        public const int CHANGE_PROPERTY = 103; ///< プロパティ変更
        public const int SELECTED = 104; ///< レイヤーが選択された

        /// <summary>
        /// Rebuilds the array on every read. The upper bound is the last constant, so an id added
        /// after SELECTED must also become the bound or All leaves it out. Here 100..104 gives 5
        /// ids.
        /// </summary>
        public static new int[] All
        {
            get { return GetAllMessage(BASE, SELECTED); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.IScanCanvasObject"/>のメッセージ。
    /// </summary>
    public class SCObjectMessage : MessageBase
    {
        private const int BASE = 200;  ///< ベース番号
        public const int CREATE = 200; ///< 生成
        /// <summary>
        /// ツリーに要素が追加された。
        /// 子要素が追加されたとき、その子要素の子要素等に対しても送信される。
        /// </summary>
        public const int ADD = 201;   ///< 追加
        public const int REMOVE = 202; ///< 削除
        /// <summary>
        /// CHANGE_PROPERTY (203) is in the must-post list, while the preview id 205 below is in the
        /// must-send list.
        /// </summary>
        public const int CHANGE_PROPERTY = 203; ///< プロパティの変更
        public const int CAN_LOCK = 204;  ///< 操作するかどうかを問い合わせる
        public const int PREVIEW_CHANGE_PROPERTY = 205; ///<  SCObjectMessage.CHANGE_PROPERTY変更前に送信され、変更の可否を返す

        /// <summary>
        /// These mouse ids are 206 to 209 and differ from CanvasMessage.MOUSE_RIGHT_DOWN (503) and
        /// SelectionMessage.MOUSE_RIGHT_DOWN (602) despite the shared names. A handler must compare
        /// against the constant of the right class.
        /// </summary>
        public const int MOUSE_RIGHT_DOWN = 206;///< マウスの右ボタンが押された
        public const int MOUSE_RIGHT_UP = 207;  ///< マウスの右ボタンが離された
        public const int MOUSE_LEFT_DOWN = 208;///< マウスの左ボタンが押された
        public const int MOUSE_LEFT_UP = 209;  ///< マウスの左ボタンが離された

        public const int MOVE_START = 210;      ///<  移動開始
        public const int MOVE_END = 211;        ///<  移動終了
        public const int ROTATE_START = 212;    ///<  回転開始
        public const int ROTATE_END = 213;      ///<  回転終了
        public const int STRETCH_START = 214;   ///<  変形開始
        public const int STRETCH_END = 215;    ///<  変形終了
        public const int ADD_ITEMS_IN_SAME_GROUP = 216;    ///< 同じグループに所属するItemの追加
        public const int REMOVE_ITEMS_IN_SAME_GROUP = 217;    ///< 同じグループに所属するItemの削除
        public const int CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP = 218;   ///< 同じグループに所属するItemのプロパティの変更

        /// <summary>
        /// 全てのIDの配列のプロパティです。
        /// </summary>
        public static new int[] All
        {
            // The bound is the block's last constant, 218, so All holds 19 ids from 200. This
            // depends on 200..218 having no gaps.
            get { return GetAllMessage(BASE, CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.Group.Group"/>、<see cref="ScanCanvas.Group.GroupItemElement"/>からPostされるメッセージ。
    /// </summary>
    public class GroupMessage : MessageBase
    {
        private const int BASE = 300;   ///< ベース番号
        public const int CREATE = 300; ///< 生成

        public static new int[] All
        {
            // A one-id block: BASE and CREATE are both 300, so All is the single-element array
            // {300}.
            get { return GetAllMessage(BASE, CREATE); }
        }
    }

    public class ArrangeMessage : MessageBase
    {
        private const int BASE = 400;   ///< ベース番号
        public const int DEPLOY_FIGURE = 400;
        public const int DEPLOY_ASSET = 401;

        public static new int[] All
        {
            // Covers 400..401, two ids.
            get { return GetAllMessage(BASE, DEPLOY_ASSET); }
        }
    }

    public class CanvasMessage : MessageBase
    {
        private const int BASE = 500;   ///< ベース番号
        public const int MOUSE_DOWN = 500;
        public const int MOUSE_UP = 501;
        public const int MOUSE_DOUBLECLICK = 502;
        public const int MOUSE_RIGHT_DOWN = 503;///< マウスの右ボタンが押された
        public const int MOUSE_RIGHT_UP = 504;  ///< マウスの右ボタンが離された
        public const int SCALE_CHANGED = 505; ///< ズームした
        public const int ZOOM_START = 506; ///< マウスのズーム開始
        public const int ZOOM_END = 507;  ///< マウスのズーム終了
        public static new int[] All
        {
            // Covers 500..507, eight ids, with ZOOM_END as the bound.
            get { return GetAllMessage(BASE, ZOOM_END); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.Selection.Selection"/>
    /// </summary>
    public class SelectionMessage : MessageBase
    {
        private const int BASE = 600;   ///< ベース番号
        public const int CHANGED = 600; ///< 選択要素に変更があった
        public const int ELEMENT_CHANGED = 601; ///< 要素が変更された

        public const int MOUSE_RIGHT_DOWN = 602;///< マウスの右ボタンが押された
        public const int MOUSE_RIGHT_UP = 603;  ///< マウスの右ボタンが離された
        public const int MOUSE_LEFT_UP = 604;   ///< マウスの左ボタンが離された
        public const int CHANGED_BY_LIBRARY = 605; ///< 要素がライブラリから変更された

        public static new int[] All
        {
            // Covers 600..605, six ids. CHANGED and ELEMENT_CHANGED from this block are in the
            // must-post list.
            get { return GetAllMessage(BASE, CHANGED_BY_LIBRARY); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.ZIndex.ZIndexSolver"/>からPostされるメッセージ。
    /// </summary>
    public class ZIndexSolverMessage : MessageBase
    {
        private const int BASE = 700;   ///< ベース番号
        public const int SORTED = 700;  ///< ソートした

        public static new int[] All
        {
            // A one-id block, {700}.
            get { return GetAllMessage(BASE, SORTED); }
        }
    }

    /// <summary>
    /// <see cref="SVGParser"/>からPostされるメッセージ。
    /// </summary>
    public class SvgParserMessage : MessageBase
    {
        private const int BASE = 800;   ///< ベース番号
        public const int XML_ERROR = 800;   ///< XMLエラー発生
        public const int TAG_WARN = 801;    ///< タグで警告発生
        public const int TAG_ERROR = 802;   ///< タグでエラー発生
        public const int NO_ELEMENT = 803; ///< 要素が0個だった

        public static new int[] All
        {
            // Covers 800..803, four ids, with NO_ELEMENT as the bound.
            get { return GetAllMessage(BASE, NO_ELEMENT); }
        }
    }

    /// <summary>
    /// テキストのメッセージ
    /// </summary>
    public class TextMessage : MessageBase
    {
        private const int BASE = 900;   ///< ベース番号
        public const int BEGIN_EDIT_MODE = 900; ///< テキスト編集モード開始
        public const int END_EDIT_MODE = 901;   ///< テキスト編集モード終了
        public const int BEGIN_TEXT_EDIT = 902; ///< テキスト編集開始
        public const int END_TEXT_EDIT = 903;   ///< テキスト編集終了

        public static new int[] All
        {
            // Covers 900..903, four ids.
            get { return GetAllMessage(BASE, END_TEXT_EDIT); }
        }
    }

    /// <summary>
    /// マットのメッセージ
    /// </summary>
    public class MatMessage : MessageBase
    {
        private const int BASE = 1000;   ///< ベース番号
        public const int ON_BORDER = 1000; ///< 境界に移動
        public const int MOUSE_ENTER = 1001;    ///< マウスエンター
        public const int MOUSE_LEAVE = 1002;    ///< マウスリーブ
        public const int DRAG_LEAVE = 1003;     ///< ドラッグリーブ
        public static new int[] All
        {
            // Covers 1000..1003, four ids, with DRAG_LEAVE as the bound.
            get { return GetAllMessage(BASE, DRAG_LEAVE); }
        }
    }

    public class HistoryMessage : MessageBase
    {
        private const int BASE = 1100; //< ベース番号
        public const int BEGIN_UNDO = 1100;
        public const int END_UNDO = 1101;
        public const int BEGIN_REDO = 1102;
        public const int END_REDO = 1103;
        public const int CHANGED = 1104; ///< 変更があったが、タブの*を表示するだけのメッセージ

        public static new int[] All
        {
            // Covers 1100..1104, five ids. CHANGED is the bound, so the undo and redo begin and
            // end ids all fall inside.
            get { return GetAllMessage(BASE, CHANGED); }
        }
    }

    public class ToolModeMessage : MessageBase
    {
        private const int BASE = 1200; //< ベース番号
        public const int CHANGED = 1200;   ///< ツールモードが変更された

        public static new int[] All
        {
            // A one-id block, {1200}.
            get { return GetAllMessage(BASE, CHANGED); }
        }
    }

    public class ElementModeMessage : MessageBase
    {
        private const int BASE = 1300; //< ベース番号
        /// 素材描画モードが始まったことを発信
        public const int BEGIN_MODE = 1300;
        /// 素材描画モードが終わったことを発信
        public const int END_MODE = 1301;
        /// 素材の移動が始まったら発信（従来のMODE_PUT = 20203が発信されたときです）
        public const int MOVE_START = 1302;
        /// 素材の移動が終わったら発信（２０２０３の終了と同じ）
        public const int MOVE_END = 1303;
        public static new int[] All
        {
            // Covers 1300..1303, four ids.
            get { return GetAllMessage(BASE, MOVE_END); }
        }
    }

    public class InputPathMessage : MessageBase
    {
        private const int BASE = 1400; //< ベース番号
        /// 輪郭線描画モードを開始する
        public const int BEGIN_INPUT = 1400;
        /// 輪郭線描画モードが終わったら発信する
        public const int END_INPUT = 1401;

        public static new int[] All
        {
            // Covers 1400..1401, two ids.
            get { return GetAllMessage(BASE, END_INPUT); }
        }
    }

    public class InputFreeHandMessage : MessageBase
    {
        private const int BASE = 1500; //< ベース番号
        /// フリーハンド描画モード開始
        public const int BEGIN_INPUT = 1500;
        /// フリーハンド描画モード終了
        public const int END_INPUT = 1501;

        public static new int[] All
        {
            // Covers 1500..1501, two ids.
            get { return GetAllMessage(BASE, END_INPUT); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.Selection.SelectionGroup"/>
    /// </summary>
    public class SelectionGroupMessage : MessageBase
    {
        private const int BASE = 1600; //< ベース番号
        // Propertyが変更された
        public const int CHANGE_PROPERTY = 1600;

        public static new int[] All
        {
            // A one-id block, {1600}.
            get { return GetAllMessage(BASE, CHANGE_PROPERTY); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.Errors.HoleList.Perforating"/>
    /// </summary>
    public class ErrorMessage : MessageBase
    {
        private const int BASE = 1700; //< ベース番号
        /// 穿孔中であることを表示するメッセージ
        public const int PERFORATING = 1700;

        public static new int[] All
        {
            // A one-id block, {1700}.
            get { return GetAllMessage(BASE, PERFORATING); }
        }
    }

    public class ClipboardMessage : MessageBase
    {
        private const int BASE = 9000; //< ベース番号
        public const int CHANGED = 9000; ///< パブリッククリップボードに変更があった

        public static new int[] All
        {
            // A one-id block, {9000}.
            get { return GetAllMessage(BASE, CHANGED); }
        }
    }

    /// <summary>
    /// <see cref="ScanCanvas.Interface.SCObjectImplementerForHierarchy"/>
    /// </summary>
    public class SCObjectImplementerMessage : MessageBase
    {
        private const int BASE = 10000; //< ベース番号
        public const int UPDATE = 10000; ///< アップデートを要求するメッセージ

        public static new int[] All
        {
            // A one-id block, {10000}.
            get { return GetAllMessage(BASE, UPDATE); }
        }
    }


    /// <summary>
    /// FcmxImplementerForTree.cs
    /// </summary>
    public class FcmxImplementerMessage : MessageBase
    {
        private const int BASE = 10100; //< ベース番号
        public const int BEGIN_LOAD = 10100; ///< ロード開始通知
        public const int END_LOAD = 10101; ///< ロード終了通知
        public const int BEGIN_SAVE = 10102; ///< セーブ開始通知
        public const int END_SAVE = 10103; ///< セーブ終了通知

        public static new int[] All
        {
            // Covers 10100..10103. The FcmImplementerMessage block below uses the same names 100
            // higher, so BEGIN_LOAD is 10100 here and 10200 there.
            get { return GetAllMessage(BASE, END_SAVE); }
        }
    }

    public class FcmImplementerMessage : MessageBase
    {
        private const int BASE = 10200; //< ベース番号
        public const int BEGIN_LOAD = 10200; ///< ロード開始通知
        public const int END_LOAD = 10201; ///< ロード終了通知
        public const int BEGIN_SAVE = 10202; ///< セーブ開始通知
        public const int END_SAVE = 10203; ///< セーブ終了通知
        public static new int[] All
        {
            // Covers 10200..10203, four ids.
            get { return GetAllMessage(BASE, END_SAVE); }
        }
    }
    #endregion

}
