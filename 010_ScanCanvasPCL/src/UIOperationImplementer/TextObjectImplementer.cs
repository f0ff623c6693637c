/*
 * Handles text-object operations for the UI. Most calls forward to TextObjectCanvasManager for
 * edit mode and for the font, size and spacing of new objects. Changes to selected objects go
 * through the selection group and are followed by SelectionManager.Update. Path-fitting alignment
 * walks the selection with GroupManager.CheckNestedObject, changes every object whose parent is a
 * PathFittingGroup, and resets that group's angle. The mouse handlers hit-test text in the
 * selected layer. ConvertToShape converts text in the selection, recursing into groups, and
 * reselects the results.
 */
using ScanCanvas;
using ScanCanvas.Text;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.Group;
using ScanCanvas.Structures;
using ScanCanvas.Messages;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.UIOperationImplementer
{
    /// <summary>
    /// 文字オブジェクトとしての処理を実装する
    /// </summary>
    public class TextObjectImplementer
    {
        #region // プロパティ ///////////////////////////////
        /// <summary>
        /// Set once in the constructor and used for every forwarded call.
        /// </summary>
        public Manager Manager { get; }
        /// <summary>
        /// 文字編集/入力モードかどうか
        /// </summary>
        public bool IsEditMode => Manager.TextObjectCanvasManager.IsEditMode;
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public TextObjectImplementer(Manager manager)
        {
            Manager = manager;
        }

        /// <summary>
        /// 文字入力/編集モードを開始させる
        /// </summary>
        public void BeginTextEditMode()
        {
            Manager.TextObjectCanvasManager.BeginTextEditMode();
        }

        /// <summary>
        /// 文字入力/編集モードを終了させる
        /// </summary>
        public void EndTextEditMode()
        {
            Manager.TextObjectCanvasManager.EndTextEditMode();
        }

        /// <summary>
        /// 明示的に文字編集確定させる
        /// </summary>
        public void EndTextEdit()
        {
            Manager.TextObjectCanvasManager.EndTextEdit();
        }

        /// <summary>
        /// 新規文字オブジェクトのフォント情報をセットする
        /// </summary>
        /// <param name="fontInfo"></param>
        public void SetNewObjectFontInfo(FontInfo fontInfo)
        {
            Manager.TextObjectCanvasManager.FontInfo = fontInfo;
        }

        /// <summary>
        /// 選択中の文字オブジェクトのフォント情報をセットする
        /// </summary>
        /// <param name="fontInfo"></param>
        public void SetSelectObjectFontInfo(FontInfo fontInfo)
        {
            Manager.SelectionManager.SelectionGroup.ChangeFontInfo(fontInfo);
            Manager.SelectionManager.Update();
        }

        /// <summary>
        /// 新規文字オブジェクトのフォントサイズをセットする
        /// </summary>
        /// <param name="fontSize"></param>
        public void SetNewObjectFontSize(double fontSize)
        {
            Manager.TextObjectCanvasManager.FontSize = fontSize;
        }

        /// <summary>
        /// 文字オブジェクトを編集モードにする
        /// </summary>
        /// <param name="freeForm"></param>
        internal void Edit(IFreeForm freeForm)
        {
            Manager.TextObjectCanvasManager.Edit(freeForm);
            // The mouse cursor is hidden once editing starts on the given free form.
            Global.InputDevices.Mouse.Cursor = CursorTypes.None;
        }

        /// <summary>
        /// 新規文字オブジェクトの文字間隔を変更する
        /// </summary>
        /// <param name="letterSpacing"></param>
        /// <param name="unit"></param>
        public void SetNewObjectLetterSpacing(double letterSpacing, UnitConverter.Unit unit)
        {
            // The spacing is stored converted to sc units, and the caller's unit is kept alongside
            // it.
            Manager.TextObjectCanvasManager.LetterSpacing = UnitConverter.ToSC(letterSpacing, unit);
            Manager.TextObjectCanvasManager.LetterSpacingUnit = unit;
        }

        /// <summary>
        /// 選択中の文字オブジェクトの文字間隔を変更する
        /// </summary>
        /// <param name="letterSpacing"></param>
        /// <param name="unit"></param>
        public void SetSelectObjectLetterSpacing(double letterSpacing, UnitConverter.Unit unit)
        {
            Manager.SelectionManager.SelectionGroup.ChangeLetterSpacing(letterSpacing, unit);
            Manager.SelectionManager.Update();
        }
        
        #region パス沿い配置 角度調整
        /// <summary>
        /// 選択中のパス沿い配置オブジェクトのX軸位置を指定する
        /// </summary>
        /// <param name="XPosition"></param>
        public void SetSelectObjectHorizontalAlign(AlignPosition XPosition)
        {
            // The callback changes the horizontal position and calls ResetAngle only for objects
            // inside a PathFittingGroup, returning true for those and false otherwise.
            GroupManager.CheckNestedObject(Manager.SelectionManager.SelectionGroup, (obj) =>
            {
                if (obj.Parent is PathFittingGroup fittingGroup)
                {
                    fittingGroup.FittingInfo.SetXPosition(XPosition);
                    fittingGroup.ResetAngle();
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 選択中のパス沿い配置オブジェクトのY軸位置を指定する
        /// </summary>
        /// <param name="YPosition"></param>
        public void SetSelectObjectVerticalAlign(GeometryPosition YPosition)
        {
            GroupManager.CheckNestedObject(Manager.SelectionManager.SelectionGroup, (obj) =>
            {
                if (obj.Parent is PathFittingGroup fittingGroup)
                {
                    fittingGroup.FittingInfo.YPosition = YPosition;
                    fittingGroup.ResetAngle();
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 選択中のパス沿い配置オブジェクトの配置向きを指定する
        /// </summary>
        /// <param name="direction"></param>
        public void SetSelectObjectFittingDirection(FittingDirection direction)
        {
            GroupManager.CheckNestedObject(Manager.SelectionManager.SelectionGroup, (obj) =>
            {
                if (obj.Parent is PathFittingGroup fittingGroup)
                {
                    fittingGroup.FittingInfo.Direction = direction;
                    fittingGroup.ResetAngle();
                    return true;
                }
                return false;
            });
        }
        #endregion

        #region パス沿い配置ルート選択

        /// <summary>
        /// 文字オブジェクトをクリックした。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        internal bool MouseLeftButtonDownOnRoot(object sender, SCMouseEventArgs e)
        {
            // A left click is handled only while the select tool is active. The right-click
            // handler has no tool check.
            if (!Manager.ToolManager.ToolIsSelect) { return false; }

            IFreeForm textObject = Manager.LayerManager.Selected.FindTextObject(e.CanvasPosition);
            // Locked or hidden text makes this return false, so the click is not handled here.
            if ((textObject != null) && !textObject.Locked && textObject.Visible)
            {
                Manager.SCObjectImpl.OnPathMouseLeftButtonDown(textObject, e.CanvasPosition.X, e.CanvasPosition.Y);
                return true;
            }
            return false;
        }

        internal bool MouseRightButtonDownOnRoot(object sender, SCMouseEventArgs e)
        {
            IFreeForm textObject = Manager.LayerManager.Selected.FindTextObject(e.CanvasPosition);
            // Unlike the left-click handler, this passes on any text hit, whether locked or
            // hidden.
            if (textObject != null)
            {
                Manager.SCObjectImpl.OnPathMouseRightButtonDown(textObject, e.CanvasPosition.X, e.CanvasPosition.Y);
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// パス沿い配置グループを作成する
        /// </summary>
        /// <param name="TextFreeForm"></param>
        /// <param name="PathFreeForm"></param>
        public void CreatePathFitting(IFreeForm TextFreeForm, IFreeForm PathFreeForm)
        {
            // The text object is first moved relative to PathFreeForm through MoveTo. The result
            // of Grouping with GroupType.PathFitting is then cast and initialised.
            Manager.ObjectZIndexImpl.MoveTo(new IFreeForm[] { TextFreeForm }, TextFreeForm.Parent, PathFreeForm, false);
            (Manager.GroupImpl.Grouping(string.Empty, true, GroupType.PathFitting) as PathFittingGroup).Init();
        }

        /// <summary>
        /// 文字オブジェクトの輪郭化
        /// </summary>
        public void ConvertToShape()
        {
            var tmp = InnerConvertToShape(Manager.SelectionManager.Items.ToList());
            // The converted objects replace the previous selection.
            Manager.SelectionImpl.ClearAndSelect(tmp.ToArray());
        }

        private List<IScanCanvasObject> InnerConvertToShape(IList<IScanCanvasObject> items)
        {
            // The selection is cleared at the start of every call, recursive calls included.
            Manager.SelectionImpl.ClearSelection();
            List<IScanCanvasObject> retItems = new List<IScanCanvasObject>();
            foreach (var obj in items)
            {
                if (obj.IsFreeForm())
                {
                    if (obj.AsFreeForm().IsTextObject)
                    {
                        // Path-fitted text is converted by its PathFittingGroup, and the object
                        // that call returns is collected instead of obj.
                        if (obj.IsPathFitting)
                        {
                            var fittingScanCanvasObject = (obj.Parent as PathFittingGroup).ConvertToShape();
                            retItems.Add(fittingScanCanvasObject);
                        }
                        else
                        {
                            // Plain text is converted by clearing TextPath. The same object is
                            // kept in the results.
                            obj.AsFreeForm().TextPath = null;
                            retItems.Add(obj);
                        }
                    }
                    else
                    {
                        retItems.Add(obj);
                    }
                }
                else if (obj.IsGroup())
                {
                    if (obj.IsPathFitting)
                    {
                        var fittingScanCanvasObject = (obj as PathFittingGroup).ConvertToShape();
                        retItems.Add(fittingScanCanvasObject);
                    }
                    else
                    {
                        // Nested members are converted in place and the recursive result is
                        // discarded; only the group itself is collected. For example, a selection
                        // of [text A, group G containing text B] clears TextPath on A and B and
                        // yields [A, G].
                        InnerConvertToShape(obj.AsGroup().Items.Items.ToList());
                        retItems.Add(obj);
                    }
                }
            }
            return retItems;
        }
        
        /// <summary>
        /// 指定のオブジェクトからパス沿い配置グループを取得する。
        /// 親がパス沿い配置グループ、自分自身がパス沿い配置グループの場合に取得できる。
        /// 上記以外は取得できない。
        /// </summary>
        public PathFittingGroup GetPathFittingGroup(IScanCanvasObject obj)
        {
            // A free form that is path-fitted yields its parent group. Any other object yields
            // itself if it is a PathFittingGroup, and null otherwise.
            if (obj.IsFreeForm() && obj.IsPathFitting)
            {
                return obj.Parent as PathFittingGroup;
            }
            
            return obj as PathFittingGroup;
        }

        /// <summary>
        /// パス沿い配置の整形方法を取得する
        /// </summary>
        public FittingInfo GetPathFittingParam(IScanCanvasObject obj)
        {
            // Returns null when the object has no path-fitting group.
            return GetPathFittingGroup(obj)?.FittingInfo;
        }
    }
}
