/*
 * Saves the ids of the selected items together with the selection group's angle. Loading reads
 * them back as an id list plus the angle.
 */
using System.Collections.Generic;
using System.Linq;

using Fcmxcore;

using ScanCanvas.Selection;

namespace ScanCanvas.Fcmx
{
    public class FcmxEditorSelectionSection
    {
        public List<int> SelectedObjectIdList { get; }
        public double Angle { get; }

        private FcmxEditorSelectionSection(List<int> selectedObjectIDList, double angle)
        {
            SelectedObjectIdList = selectedObjectIDList;
            Angle = angle;
        }

        public static EditorSelectionSection ToXml(ISelectionManager manager)
        {
            var editor = new EditorSelectionSection()
            {
                Angle = manager.SelectionGroup.Angle,
                Ids = manager.Items.Select(p => p.Id).ToArray(),
            };

            return editor;
        }

        public static FcmxEditorSelectionSection FromXml(EditorSelectionSection selection)
        {
            return new FcmxEditorSelectionSection(
                selection.Ids == null ? new List<int>() : selection.Ids.ToList(),
                selection.Angle);
        }
    }
}
