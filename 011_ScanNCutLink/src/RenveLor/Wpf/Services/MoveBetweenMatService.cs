/*
 * Starts a WPF move drag-and-drop of canvas objects between mats, using as the drag source a
 * native Shape taken from the first object in the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure;

namespace RenveLor.Wpf.Services
{
    /// <summary>
    /// マット間移動サービスクラス
    /// </summary>
    public class MoveBetweenMatService : IMoveBetweenMatService
    {
        public void MoveStart(IList<IScanCanvasObject> scanCanvasObjectList)
        {
            // DoDragDrop blocks until the drag ends. The list itself is handed over as the drag
            // payload, and the shape only serves as the source element.
            DragDrop.DoDragDrop(GetShape(scanCanvasObjectList), scanCanvasObjectList as List<IScanCanvasObject>, DragDropEffects.Move);
        }

        private Shape GetShape(IList<IScanCanvasObject> scanCanvasObjectList)
        {
            var target = scanCanvasObjectList.FirstOrDefault();
            return target.IsFreeForm() ? GetShape(target.AsFreeForm()) : GetShape(target.AsGroup());
        }

        /// <summary>
        /// Follows the first item of each nested group down to the first free-form. For example,
        /// group → group → free-form A gives the shape of A.
        /// </summary>
        private Shape GetShape(IGroup group)
        {
            var target = group.Items.Items[0];
            if (target.IsGroup())
            {
                return GetShape(target.AsGroup());
            }
            return GetShape(target.AsFreeForm());
        }

        private Shape GetShape(IFreeForm freeForm) => BaseFreeFormElement.AsUIElement(freeForm?.Figure).GetNativeShape<Shape>();
    }
}
