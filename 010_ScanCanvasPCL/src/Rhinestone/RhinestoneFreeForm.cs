/*
 * A free-form shape that represents one stone. StoneSize holds the SS number. Setting it resizes
 * the shape to the diameter RhinestoneManager gives for that number, unless the value is 1. A size
 * of 1 marks a pierce, and IsPierce is derived only from that. Clone and Assign carry the size
 * across. EndStretch mutes same-group figure-update messages while the base stretch runs.
 * SetLineCutDraw refuses cut changes for pierces.
 */
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Geometry;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// 綴客用のFreeForm
    /// </summary>
    public class RhinestoneFreeForm : FreeForm
    {
        
        /// <summary>
        /// This is the backing store for StoneSize. IsPierce and Clone read it directly, which
        /// bypasses the resize in the setter.
        /// </summary>
        private int stoneSize;

        /// <summary>
        /// 綴客番号
        /// </summary>
        public int StoneSize
        {
            get => stoneSize;
            set
            {
                stoneSize = value;
                // A pierce (size 1) keeps its current geometry. Any other size triggers a resize
                // to that SS diameter.
                if (!IsPierce)
                {
                    StretchBySS(value);
                }
            }
        }

        #region コンストラクタ
        /// <summary>
        /// 指定した綴客番号を持つFreeFormを初期化
        /// </summary>
        /// <param name="stoneSize"></param>
        protected RhinestoneFreeForm(IManager manager, bool needMessage, int stoneSize)
            : base(manager, needMessage)
        {
            // The property setter is used here so the resize runs. If Frame is still null at this
            // point, StretchBySS does nothing.
            StoneSize = stoneSize;
        }

        /// <summary>
        /// 指定したPathSegmentを持つFreeFormを初期化
        /// </summary>
        /// <param name="figures"></param>
        public RhinestoneFreeForm(IManager manager, bool needMessage, ScanCanvas.Figure.PathSegmentCollections figures, int stoneSize)
            : base(manager, needMessage, figures)
        {
            // The field is written directly, so the geometry taken from figures is not stretched
            // to the SS diameter.
            this.stoneSize = stoneSize;
            if (IsPierce)
            {
                // Pierces take their stroke thickness from the default pen's PierceSize.
                StrokeThickness = Pen.CreateByDefaultSetting().PierceSize;
            }
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// 綴外かどうか
        /// </summary>
        public override bool IsPierce
        {
            // The setter is empty, so assigning IsPierce has no effect. Pierce state follows
            // StoneSize alone.
            get => stoneSize == 1;
            set { }
        }
        #endregion

        #region private

        /// <summary>
        /// SSから外接円のサイズを求めて、それで拡大縮小する。
        /// </summary>
        /// <param name="ss"></param>
        private void StretchBySS(int ss)
        {
            // The diameter is applied to both width and height in sc units, anchored at the
            // top-left. A stone therefore fits a square of that size.
            int size = RhinestoneManager.Instance.GetRhinestoneDiameter(ss);
            if (Frame != null)
            {
                StretchBySize(size, size, PointPosition.TopLeft, UnitConverter.Unit.sc);
                // The selection is refreshed because the resize changes the shape's bounds.
                Manager.SelectionManager.Update();
            }
        }
        #endregion

        /// <summary>
        /// 指定したFreeFormのデータを割り当て
        /// </summary>
        /// <param name="freeForm"></param>
        public override void Assign(BaseFreeForm freeForm)
        {
            base.Assign(freeForm);
            if (freeForm is RhinestoneFreeForm)
            {
                // The size is assigned through the property after base.Assign. As a result, a
                // non-pierce source is re-stretched to its SS diameter on top of the copied
                // geometry.
                StoneSize = ((RhinestoneFreeForm)freeForm).StoneSize;
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="needMessage"></param>
        /// <returns></returns>
        public override IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            // The protected constructor sets the size first, and Assign then copies the geometry
            // and size from this shape.
            var newItem = new RhinestoneFreeForm(manager, needMessage, stoneSize);
            newItem.Assign(this);
            return newItem;
        }

        /// <summary>
        /// 図形の編集を終了
        /// </summary>
        /// <param name="rotationAngle"></param>
        /// <param name="center"></param>
        public override void EndStretch(double rotationAngle, DoublePoint center)
        {
            //ポイントの変更を通知しない
            Manager.MessageCenter.AddIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
            
            // The base stretch runs while same-group figure-update posts are ignored, and the
            // ignore is lifted right after.
            base.EndStretch(rotationAngle, center);

            Manager.MessageCenter.RemoveIgnore((int)SCMessageType.Post_SCObjectsInSameGroup_UpdateFigure);
        }

        /// <summary>
        /// 切り抜きを変更する
        /// </summary>
        /// <param name="cutDraw"></param>
        public override void SetLineCutDraw(LineProperty.CutDrawType cutDraw)
        {
            //綴外の場合は切り抜きさせない
            if (IsPierce)
            {
                return;
            }
            // If the cut setting is unchanged, nothing is assigned.
            if (LineProp.CutDraw == cutDraw)
            {
                return;
            }
            LineProp.CutDraw = cutDraw;
        }
        
    }
}
