/*
 * Assigns z indexes to the objects' figures, either through a pluggable setter or with a counter
 * in the order GetAllObjects visits objects. It also reads a z index back, searching group members
 * when an object has no figure.
 */
using ScanCanvas.Messages;
using ScanCanvas.Structures;

namespace ScanCanvas.Group
{
    public static class ZIndexSolver
    {
        /// <summary>
        /// Plain static booleans, so nested BeginUpdate calls end at the first EndUpdate.
        /// </summary>
        static bool mUpdating;
        static bool mSorting;

        static public IFigureZIndexSetter FigureZIndexSetter
        {
            get;
            set;
        }

        private static void SetZ(IScanCanvasObject obj, int dz, ref int z)
        {
            var figure = obj?.GetFigure();
            if (figure != null)
            {
                figure.ZIndex = z;
                z += dz;
            }
        }

        public static void BeginUpdate()
        {
            mUpdating = true;
        }

        public static void EndUpdate()
        {
            mUpdating = false;
        }

        public static void Sort(IManager manager)
        {
            // Sort is skipped during an update bracket or a re-entrant sort, and in that case no
            // Sorted message is posted.
            if (mSorting || mUpdating)
            {
                return;
            }
            mSorting = true;
            try
            {
                if (FigureZIndexSetter != null)
                {
                    FigureZIndexSetter.SetAllObjects(manager);
                }
                else if (manager.TopIsLast)
                {
                    int z = 0;
                    manager.GetAllObjects(obj => SetZ(obj, 1, ref z));
                }
                else
                {
                    // Without TopIsLast, numbering counts down from the canvas item count: three
                    // figures with a count of 3 get 3, 2 and 1, while with TopIsLast they get 0, 1
                    // and 2. Objects without a figure use no number.
                    int z = manager.CanvasManager.Items.Count;
                    manager.GetAllObjects(obj => SetZ(obj, -1, ref z));
                }
            }
            finally
            {
                mSorting = false;
            }
            // If the sort throws, this post is skipped, although finally still clears mSorting.
            manager.MessageCenter.Post(new ZIndexSolverMessage_Sorted());
        }

        public static int GetZIndex(IScanCanvasObject obj)
        {
            var result = -1;
            var figure = obj?.GetFigure();
            if (figure == null)
            {
                GroupManager.CheckNestedObject(obj?.AsGroup(), (g, f) =>
                {
                    if (f != null)
                    {
                        result = f.Figure.ZIndex;
                    }
                    // The callback returns true while no z index has been found; if no figure is
                    // found at all, the result stays -1.
                    return (result < 0);
                });
            }
            else
            {
                result = figure.ZIndex;
            }
            return result;
        }
    }
}
