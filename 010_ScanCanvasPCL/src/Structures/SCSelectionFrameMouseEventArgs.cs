/*
 * Mouse event data for hits on a selection frame, with one class per part: a point together with
 * its PointPosition, the rotation point, the move area and a path fitting point. The base class
 * adds SCObject to the mouse data. Its setter is protected, so only derived classes assign it, and
 * each derived constructor here does so.
 */
namespace ScanCanvas.Structures
{
    using ScanCanvas.Figure;

    public class SCSelectionFrameBaseMouseEventArgs : SCMouseEventArgs
    {
        /// <summary>
        /// Null when an instance is built through the parameterless constructor alone, because only
        /// derived constructors assign this property.
        /// </summary>
        public IScanCanvasObject SCObject { get; protected set; }

        public SCSelectionFrameBaseMouseEventArgs()
            : base()
        {
        }
    }

    public class SCSelectionFramePointMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public PointPosition PointPosition { get; private set; }

        public SCSelectionFramePointMouseEventArgs(IScanCanvasObject scobject, PointPosition pointPosition)
        {
            this.SCObject = scobject;
            this.PointPosition = pointPosition;
        }
    }

    public class SCSelectionFrameRotationPointMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public SCSelectionFrameRotationPointMouseEventArgs(IScanCanvasObject scobject)
        {
            this.SCObject = scobject;
        }
    }

    public class SCSelectionFrameMoveAreaMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public SCSelectionFrameMoveAreaMouseEventArgs(IScanCanvasObject scobject)
        {
            this.SCObject = scobject;
        }
    }
    public class SCSelectionFramePathFittingPointMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public SCSelectionFramePathFittingPointMouseEventArgs(IScanCanvasObject scobject)
        {
            this.SCObject = scobject;
        }
    }
}
