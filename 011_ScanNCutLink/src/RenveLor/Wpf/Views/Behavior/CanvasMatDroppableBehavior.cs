using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Wpf.Views.Behavior
{
    /// <summary>
    /// Lets an object of the object panel be dropped on the canvas mat: the object is added where it is dropped
    /// (as the Mac CanvasView's PerformDragOperation does).
    /// </summary>
    public class CanvasMatDroppableBehavior : Behavior<Panel>
    {
        protected override void OnAttached()
        {
            AssociatedObject.AllowDrop = true;
            AssociatedObject.Drop += AssociatedObject_Drop;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Drop -= AssociatedObject_Drop;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            // Data that is not ObjectData is ignored, and e.Handled stays false.
            var objectData = e.Data.GetData(typeof(ObjectData)) as ObjectData;
            if (objectData == null)
            {
                return;
            }
            // DropPoint is set before PressedAction runs, so the action can read the drop
            // position, taken relative to the panel.
            var point = e.GetPosition(AssociatedObject);
            objectData.DropPoint = new DropPoint(point.X, point.Y);
            objectData.PressedAction?.Invoke();
            e.Handled = true;
        }
    }
}
