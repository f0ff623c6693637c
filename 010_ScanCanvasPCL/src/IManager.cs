/*
 * Declares the root of one canvas. It exposes each sub-manager: canvas, layer, selection,
 * drag-and-drop, element, group, text, history, tool and edit mode. It also holds the figure
 * builder, the free-form factory, input devices, clipboard and message center, and the implementer
 * objects for z-order, group, object, selection and text operations. Sub-managers implement
 * IManagerBase, whose Owner points back to an IManager. Callers find objects across the tree by
 * id, type or layer, and move objects between managers or between containers.
 */
namespace ScanCanvas
{
    using DragDrop;
    using EditMode;
    using Fcmx;
    using Group;
    using InputDevices;
    using Messages;
    using ScanCanvas.Arrange;
    using ScanCanvas.Geometry;
    using ScanCanvas.Selection;
    using ScanCanvas.Text;
    using ScanCanvas.UIOperationImplementer;
    using Structures;
    using System.Collections.Generic;



    public interface IManager
    {
        CollectionOrder Order { get; }

        /// <summary>
        /// TopIsFirst and TopIsLast are separate booleans next to Order, so either direction can be
        /// tested directly.
        /// </summary>
        bool TopIsFirst { get; }
        bool TopIsLast { get; }


        ICanvasManager CanvasManager { get; }
        ILayerManager LayerManager { get; }
        ISelectionManager SelectionManager { get; }
        IDragDropManager DragDropManager { get; }
        IElementManager ElementManager { get; }
        IGroupManager GroupManager { get; }
        ITextObjectCanvasManager TextObjectCanvasManager { get; }
        IHistoryManager HistoryManager { get; }
        IToolManager ToolManager { get; }
        IFigureBuilder FigureBuilder { get; }
        IFreeFormFactory FreeFormFactory { get; }
        ITextGeometryCreator TextGeometryCreator { get; }
        IDeviceDependentParameters DDParameters { get; }
        IInputDevices InputDevices { get; }
        IUIContext UIContext { get; }
        IThumbnailCreator ThumbnailCreator { get; }
        Clipboard Clipboard { get; }
        MessageCenter MessageCenter { get; }
        IEditModeManager EditModeManager { get; }

        /// <summary>
        /// Uiから直接又は編集モード内でのDocumentを編集開始する時呼ぶ
        /// </summary>
        void SetCanvasType(CanvasMatType type, double width = 0, double height = 0, UnitConverter.Unit unit = UnitConverter.Unit.sc);

        string Tag { get; set; }

        void ClearSelection();

        /// <summary>
        /// GetAllObjects has a callback form and a generic form. The generic form, like
        /// GetAllObjectsOnLayer, is limited to class types that implement IScanCanvasObject.
        /// </summary>
        void GetAllObjects(GetAllObjectsCallback callback);
        IEnumerable<T> GetAllObjects<T>() where T : class, IScanCanvasObject;

        IEnumerable<T> GetAllObjectsOnLayer<T>() where T : class, IScanCanvasObject;

        bool IsMatManager { get; }
        bool IsNotMatManager { get; }

        IScanCanvasObject Find(int Id);

        /// <summary>
        /// FindContainer accepts either the object itself or an id.
        /// </summary>
        IBaseSCObjectContainer FindContainer(IScanCanvasObject obj);

        IBaseSCObjectContainer FindContainer(int id);

        bool ExistInTree(IScanCanvasObject obj);

        void AddFreeForm(IFreeForm freeForm, double x, double y, UnitConverter.Unit unit, IGroup group);

        MouseWheelZoomConfig MouseWheelZoomConfig { get; }

        ModifierKeyDragConfig ModifierKeyDragConfig { get; }

        /// <summary>
        /// This MoveTo targets another IManager, takes an optional container defaulting to null and
        /// returns a bool. The overload below stays on container and index and returns nothing.
        /// </summary>
        bool MoveTo(IList<IScanCanvasObject> objects, IManager target, IBaseSCObjectContainer targetContainer = null);

        void MoveTo(IList<IScanCanvasObject> objects, IBaseSCObjectContainer targetContainer, int index);

        void CreateNew(string newLayerName);

        /// <summary>
        /// 引数の値から拡大率を返す
        /// </summary>
        MouseWheelZoomActionParam CalcWheelZoomByCallback(int delta);

        /// <summary>
        /// These implementer properties are concrete classes rather than interfaces, so callers
        /// depend on those types directly.
        /// </summary>
        ObjectZIndexImplementer ObjectZIndexImpl { get; }
        GroupImplementer GroupImpl { get; }
        SCObjectImplementer SCObjectImpl { get; }
        SelectionImplementer SelectionImpl { get; }
        TextObjectImplementer TextObjectImpl { get; }

        string Name { get; set; }

        bool CheckCutArea(IFreeForm freeForm);

        bool CheckAlignMark(IFreeForm freeForm);

        void Rearrange(RearrangeType type);
    }
}
