/*
 * On save, gathers the selection, the current edit mode's group and the canvas settings into one
 * EditorSection. On load, splits it back into three snapshot objects held by this class.
 */
using Fcmxcore;

namespace ScanCanvas.Fcmx
{
    public class FcmxEditorSection
    {
        public FcmxEditorSelectionSection EditorSelectionSection { get; private set; }
        public FcmxEditorGroupSelection EditorGroupSelection { get; private set; }
        public FcmxEditorCanvasSection EditorCanvasSection { get; private set; }

        public static EditorSection ToXml(IManager manager)
        {
            return new EditorSection()
            {
                Selection = FcmxEditorSelectionSection.ToXml(manager.SelectionManager),
                Group = FcmxEditorGroupSelection.ToXml(manager.EditModeManager.EditMode.Group),
                Canvas = FcmxEditorCanvasSection.ToXml(manager.CanvasManager),
            };
        }

        internal static FcmxEditorSection FromXml(IManager manager, EditorSection editor)
        {
            // Each child of the loaded section is passed to its own FromXml; the group and canvas
            // readers dereference it directly.
            return new FcmxEditorSection
            {
                EditorSelectionSection = FcmxEditorSelectionSection.FromXml(editor.Selection),
                EditorGroupSelection = FcmxEditorGroupSelection.FromXml(editor.Group),
                EditorCanvasSection = FcmxEditorCanvasSection.FromXml(editor.Canvas),
            };
        }
    }
}
