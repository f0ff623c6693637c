/*
 * Groups stones into ready-made and order-made variants. The abstract base carries the type and
 * the arrangement parameters. Each subclass fixes its type and clones itself through GroupClone
 * with the matching GroupType. The order-made group also finds its stone members and its base
 * shape, and readies that shape before ungrouping. Its color setters and SendUpdateFigure mute
 * per-figure update messages while they change members, then post one ChangeProperty message.
 */
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using System.Linq;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// 綴客グループ
    /// </summary>
    public abstract class RhinestoneGroup : SpecialGroup
    {
        #region プロパティ
        /// <summary>
        /// 綴客グループの種類
        /// </summary>
        public abstract RhinestoneType RhinestoneType { get; }
        /// <summary>
        /// 整列パラメータ
        /// </summary>
        public RhinestoneArrrangementParam ArrrangementParam { get; set; } = new RhinestoneArrrangementParam();
        #endregion
        #region コンストラクタ
        /// <summary>
        ///指定したパラメータからグループを初期化
        /// </summary>
        public RhinestoneGroup(IGroupManager owner, string name, bool needMessage)
            : base(owner, name, true, needMessage)
        {
        }
        #endregion
    }

    /// <summary>
    /// 既製綴客のグループ
    /// </summary>
    public class ReadyMadeRhinestoneGroup : RhinestoneGroup
    {
        
        #region コンストラクタ
        public ReadyMadeRhinestoneGroup(IGroupManager owner, string name, bool needMessage)
            : base(owner, name, needMessage)
        {

        }
        #endregion

        #region プロパティ
        /// <summary>
        /// The type is fixed by the class, so the value the setter-less base property exposes never
        /// changes for an instance.
        /// </summary>
        public override RhinestoneType RhinestoneType => RhinestoneType.ReadyMade;
        #endregion
        #region publicメソッド

        public override IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            // Ready-made clones pass null as the parameter argument, unlike the order-made clone.
            return GroupClone(manager, needMessage, GroupType.RhinestoneGroup_ReadyMade, null);
        }
        #endregion
    }

    /// <summary>
    /// オーダー綴客のグループ
    /// </summary>
    public class OrderMadeRhinestoneGroup : RhinestoneGroup
    {
        

        #region コンストラクタ
        public OrderMadeRhinestoneGroup(IGroupManager owner, string name, bool needMessage)
            : base(owner, name, needMessage)
        {
            
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 綴客グループの種類
        /// </summary>
        public override RhinestoneType RhinestoneType => RhinestoneType.OrderMade;
        #endregion
        #region publicメソッド

        public override IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            // The copy constructor gives the clone its own parameter object, so later edits to one
            // group's parameters do not reach the other.
            var param = new RhinestoneArrrangementParam(this.ArrrangementParam);
            return GroupClone(manager, needMessage, GroupType.RhinestoneGroup_OrderMade, param);
        }

        #region RemoveItem



        /// <summary>
        /// グループを解除する前処理
        /// </summary>
        public override void Ungrouping()
        {
            //最背面を参考にして、描画パスの属性を設定する
            var firstItem = GetFirstRhinestone();
            // The base shape is the last BaseFreeForm among the items that is not a stone.
            var ffAspatiumHole = GetArrangeBaseFreeForm();
            // Styling is copied only when both a stone and a base shape exist. It is applied
            // before base.Ungrouping, so the base shape carries a solid cut line and the first
            // stone's colors once it leaves the group.
            if (firstItem != null && ffAspatiumHole != null)
            {
                ffAspatiumHole.IsGuideLine = false;
                ffAspatiumHole.SetLineCutDraw(LineProperty.CutDrawType.Cut);
                ffAspatiumHole.SetFillColor(firstItem.FillColor);
                ffAspatiumHole.SetStrokeColor(firstItem.StrokeColor);
                ffAspatiumHole.SetLineType(LineProperty.LineType.Line);
            }
            base.Ungrouping();
        }
        #endregion

        /// <summary>
        /// 綴客のリスト
        /// </summary>
        public System.Collections.Generic.IEnumerable<RhinestoneFreeForm> Rhinestones => Items.Items.OfType<RhinestoneFreeForm>();

        /// <summary>
        /// 最初の綴客を返す
        /// </summary>
        /// <returns></returns>
        public RhinestoneFreeForm GetFirstRhinestone()
        {
            // Returns the first stone in Items order, or null when the group has none.
            return Rhinestones.FirstOrDefault();
        }

        /// <summary>
        /// スキャチューム穴 グループにアタッチされるベースを返す。
        /// 綴客以外の最後のオブジェクト。
        /// </summary>
        /// <returns></returns>
        public BaseFreeForm GetArrangeBaseFreeForm()
        {
            // Returns null when every free form in the group is a stone or there are no free
            // forms.
            return Items.Items.OfType<BaseFreeForm>()
                .LastOrDefault(obj => !(obj is RhinestoneFreeForm));
        }

        /// <summary>
        /// 塗り色を設定する
        /// </summary>
        /// <param name="color"></param>
        public override void SetFillColor(long color)
        {
            // Figure-update posts are muted while each stone is recolored.
            Manager.MessageCenter.AddIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
           
            foreach (var item in Rhinestones)
            {
                item.SetFillColor(color);
            }
            Manager.MessageCenter.RemoveIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
            // After the mute is lifted, one ChangeProperty message is posted that lists every
            // stone.
            Manager.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(Rhinestones.ToList<IScanCanvasObject>(), ChangePropOperation.Other));
        }

        /// <summary>
        /// 線色を設定する
        /// </summary>
        /// <param name="color"></param>
        public override void SetStrokeColor(long color)
        {
            //フォーム更新の通知を無視する
            Manager.MessageCenter.AddIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
            //値の設定
            foreach (var item in Rhinestones)
            {
                item.SetStrokeColor(color);
            }
            //フォーム更新の通知を有効に戻す。
            Manager.MessageCenter.RemoveIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
            Manager.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(Rhinestones.ToList<IScanCanvasObject>(), ChangePropOperation.Other));
        }

        protected override void SendUpdateFigure(IMultipleObjects obj)
        {
            //フォーム更新の通知を無視する
            Manager.MessageCenter.AddIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);

            // Figure points are updated for the items of obj. The message posted below lists this
            // group's own Items, with the Move operation.
            foreach (var item in obj.Items.Items)
            {
                if (item is IFreeForm ff)
                {
                    ff.UpdateFigurePoint();
                }
            }

            //フォーム更新の通知を有効に戻す。
            Manager.MessageCenter.RemoveIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
            Manager.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(Items.Items, ChangePropOperation.Move));
        }

        #endregion
    }
}
