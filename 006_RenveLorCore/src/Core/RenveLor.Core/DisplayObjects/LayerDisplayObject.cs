/*
 * Wraps one scan-canvas object as a node of a layer tree view and decides whether a dragged node
 * may be dropped on this one. Name, selection, visibility, lock and the cut/draw icon are read
 * live from that object, and changes made through this node are written back to it. Children sit
 * in an observable collection, and Parent links are walked upward to compute Hierarchy. The drop
 * check compares Hierarchy and subtree depth against MAX_LAYER_DEPTH. Equality compares the
 * wrapped objects' Ids. The thumbnail getters refresh their data through a LayerModel built from
 * the same object.
 */
using System;
using System.Linq;
using MvvmCross.Core.ViewModels;
using System.ComponentModel;
using TORMENEX.Core.Interface;
using TORMENEX.Core.Model;
using ScanCanvas;
using ScanCanvas.Figure;
using RenveLor.Core.ViewModels;
using System.Collections.ObjectModel;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;

using RenveLor.Core.Services;
using ScanCanvas.Rhinestone;
using ScanCanvas.Tool;
using TORMENEX.Core.Utils.DebugManager;
using TORMENEX.Core.Command;

namespace RenveLor.Core.DisplayObjects
{
    /// <summary>
    /// Most state lives in the shared ScanCanvasObject rather than in fields here. Two nodes
    /// wrapping the same object therefore show the same name, selection, visibility and lock.
    /// </summary>
    public class LayerDisplayObject : MvxNotifyPropertyChanged, ITreeViewItemContext, IEquatable<ITreeViewItemContext>, IInsertableItemContext, IEquatable<LayerDisplayObject>, IScanCanvasObjectOwner
    {
        /// <summary>
        /// Built from ScanCanvasObject in both constructors. It supplies the default name and the
        /// thumbnail data.
        /// </summary>
        private LayerModel layerModel;
        IPathDataService pathDataService;

        public IScanCanvasObject ScanCanvasObject { get; private set; }

        /// <summary>
        /// Upper bound for the depth checks in canMergeGroups. A root node has Hierarchy 1, so at
        /// most four levels are allowed.
        /// </summary>
        public const int MAX_LAYER_DEPTH = 4;

        public int ArtBoardID { get; set; }

        /// <summary>
        /// Counts this node plus each ancestor reached through Parent. A root gives 1 and a
        /// grandchild of a root gives 3. The value is recomputed on every read, so it always
        /// reflects the current Parent links.
        /// </summary>
        public int Hierarchy { get {
                int level = 1;
                ITreeViewItemContext parent = this.Parent;
                while (parent != null)
                {
                    level++;
                    parent = parent.Parent;
                }

                return level;
            }
            // Assignments are discarded, because the value is always derived from the Parent
            // chain.
            set { }
        }

        /// <summary>
        /// Reads and writes the wrapped object's name directly. A change is raised only when the
        /// new value differs.
        /// </summary>
        public string Name
        {
            get { return ScanCanvasObject.Name; }
            set
            {
                if (ScanCanvasObject.Name != value)
                {
                    ScanCanvasObject.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public ITreeViewItemContext Parent { get; set; }

        /// <summary>
        /// When true, each thumbnail getter regenerates the thumbnail on every read. Set it to
        /// false to reuse the last generated data.
        /// </summary>
        public bool ShouldUpdateThumbnail { get; set; } = true;// かわいそうだからデフォルトでtrue

        /// <summary>
        /// All three thumbnail getters repeat the same refresh step. Binding all three with
        /// ShouldUpdateThumbnail true regenerates the thumbnail once per getter.
        /// </summary>
        public TORMENEX.Core.Model.DrawingPath ThumbnailPath
        {
            get
            {
                if (ShouldUpdateThumbnail)
                    layerModel.ThumbnailData.UpdateThumbnail();

                return layerModel.ThumbnailData.Path;
            }
        }

        public string ThumbnailImage
        {
            get
            {
                if (ShouldUpdateThumbnail)
                    layerModel.ThumbnailData.UpdateThumbnail();

                return layerModel.ThumbnailData.ImageBase64;
            }
        }

        public string ThumbnailImageXaml
        {
            get
            {
                if (ShouldUpdateThumbnail)
                    layerModel.ThumbnailData.UpdateThumbnail();

                return layerModel.ThumbnailData.ImageXaml;
            }
        }

        public LayerTypes LayerType { get; set; }

        public bool IsSelected
        {
            get { return ScanCanvasObject.Selected; }
            // Selection is forwarded to the canvas through SetSelectionCondition. The change
            // notification is raised even when that method returns early without touching the
            // canvas; the getter then still reports the canvas state.
            set
            {
                if (ScanCanvasObject.Selected != value)
                {
					// RHINESTONE TOOL使用中の場合は SELECT TOOL に戻しておく
					var toolRhinestone = ScanCanvasObject?.Manager?.ToolManager?.Current as ToolInputRhinestone;
					if (toolRhinestone != null)
					{
						ScanCanvasObject.Manager.ToolManager.ChangeTool<ToolSelect>();
					}

                    DebugManager.Instance.WriteLine(this.Name, "_selected=", value);
                    SetSelectionCondition(value);
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// Stores the tree callbacks and menus, then derives Name last. layerModel must already
        /// exist at that point because GetDefaultName is called on it. The attribute menu
        /// collection goes through its property setter, so it must not be null.
        /// </summary>
        public LayerDisplayObject(IScanCanvasObject scanCanvasObject, LayerTypes layerType, Action<ITreeViewItemContext, ITreeViewItemContext> dropAction, ObservableCollection<IContextMenuItemContext> contextMenuItemCollection, ObservableCollection<IContextMenuItemContext> attributeContextMenuItemCollection, ObservableCollection<IContextMenuItemContext> groupContextMenuItemCollection, Func<LayerDisplayObject, bool> canDrop = null, ITreeViewItemContext parent = null, System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = null)
        {
            this.ScanCanvasObject = scanCanvasObject;

            layerModel = new LayerModel(this.ScanCanvasObject);

            pathDataService = MvvmCross.Platform.Mvx.Resolve<IPathDataService>();

            LayerType = layerType;

            // isExpanded defaults to false, so setting IsExpanded to true here raises a change
            // notification. IsEditing is already false, so its setter raises nothing.
            IsExpanded = true;
            IsEditing = false;

            this.canDrop = canDrop;

            DropAction = dropAction;
            ContextMenuItemCollection = contextMenuItemCollection;
            AttributeContextMenuItemCollection = attributeContextMenuItemCollection;
            GroupContextMenuItemCollection = groupContextMenuItemCollection;

            Parent = parent;

            // レイヤーから取得した名前か、概略の名前を入れる
            this.Name = string.IsNullOrEmpty(scanCanvasObject.Name) ? this.layerModel.GetDefaultName() : scanCanvasObject.Name;
            // Null marks that no insertion position is set. CanDrop and canMergeGroups only treat
            // the Upper and Top values specially.
            InsertionPosition = InsertionPosition.Null;
        }

        /// <summary>
        /// Detaches the Children handler when the object is finalized.
        /// </summary>
        ~LayerDisplayObject()
        {
            if (children != null)
                children.CollectionChanged -= Children_CollectionChanged;
        }

        /// <summary>
        /// Used by Clone. It shares the original's Children collection and ScanCanvasObject but
        /// builds its own LayerModel. Parent, the menu collections and IsExpanded are not copied,
        /// so they keep their defaults (null, null, false).
        /// </summary>
        public LayerDisplayObject(LayerDisplayObject layerDisplayObject)
        {
            this.ArtBoardID = layerDisplayObject.ArtBoardID;

            // Goes through the Children setter, so no CollectionChanged handler is attached to the
            // shared collection here. The getter only hooks a handler onto a collection it creates
            // itself.
            this.Children = layerDisplayObject.Children;

            this.canDrop = layerDisplayObject.canDrop;

            this.DropAction = layerDisplayObject.DropAction;

            this.ScanCanvasObject = layerDisplayObject.ScanCanvasObject;

            // Clone内で作成される物は、クローンして作らない
            this.layerModel = new LayerModel(this.ScanCanvasObject);

            this.LayerType = layerDisplayObject.LayerType;

            // The name is already on the shared object, so the Name setter sees equal values and
            // changes nothing.
            this.Name = layerDisplayObject.Name;

            InsertionPosition = InsertionPosition.Null;
        }

        /// <summary>
        /// Re-raises Children on every add, remove or move, so bindings on the property itself
        /// refresh too.
        /// </summary>
        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Children);
        }

        /// <summary>
        /// Forwards selection only when the layer type matches the object kind: Object needs a free
        /// form, and Group or Attach needs a group. Mat and any other type skip both checks and
        /// always reach the select or deselect step.
        /// </summary>
        void SetSelectionCondition(bool condition)
        {
            var imanager = ScanCanvasObject.Manager;
            var iscobj = ScanCanvasObject;

            if (LayerType == LayerTypes.Object && !iscobj.IsFreeForm())
                return;
            if ((LayerType == LayerTypes.Group && !iscobj.IsGroup()) || (LayerType == LayerTypes.Attach && !iscobj.IsGroup()))
                return;

            // True selects the object for editing; false deselects it.
            if (condition)
                imanager.SelectionImpl.SelectAndEdit(iscobj);
            else
                imanager.SelectionImpl.Deselect(iscobj);
        }

        private bool isExpanded;

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        public Action<ITreeViewItemContext, ITreeViewItemContext> DropAction { get; set; }

        private ObservableCollectionEx<ITreeViewItemContext> children;
        /// <summary>
        /// Created on first read, and the handler is hooked only onto that lazily created
        /// collection.
        /// </summary>
        public ObservableCollectionEx<ITreeViewItemContext> Children
        {
            get
            {
                if (children == null)
                {
                    children = new ObservableCollectionEx<ITreeViewItemContext>();
                    children.CollectionChanged += Children_CollectionChanged;
                }

                return children;
            }

            set
            {
                // Replacing the collection neither subscribes to the new one nor unsubscribes from
                // the old one, and it raises no change notification.
                children = value;
            }
        }

        /// <summary>
        /// コンテキストメニュー
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<IContextMenuItemContext> contextMenuItemCollection;
        public ObservableCollection<IContextMenuItemContext> ContextMenuItemCollection
        {
            get
            {
                return contextMenuItemCollection;
            }

            set
            {
                contextMenuItemCollection = value;
            }
        }

        /// <summary>
        /// Only Object layers get an icon. Images, pierce-type rhinestone paths and guide lines
        /// return null, so no icon is shown for them. The CutDraw type is mapped to a XAML resource
        /// URI, and any unlisted type falls back to the cut icon.
        /// </summary>
        public string CutDrawImage
        {
            get
            {
                if (LayerType == LayerTypes.Object)
                {
                    var ff = ScanCanvasObject.AsFreeForm();
                    if (ff.Figure.IsImage)
                    {
                        return null;
                    }
                    if (ff is ScanCanvas.Rhinestone.RhinestoneFreeForm && ff.IsPierce) // rhinestone パスはpierceを非表示に
                    {
                        return null;
                    }
                    if (ff.IsGuideLine) // ガイドラインは非表示に
                    {
                        return null;
                    }
                    switch (ff.LineProp.CutDraw)
                    {
                        case LineProperty.CutDrawType.Cut:
                            return "pack://application:,,,/Resources/Image/Common/ic_cut.xaml";
                        case LineProperty.CutDrawType.Draw:
                            return "pack://application:,,,/Resources/Image/Common/ic_draw.xaml";
                        case LineProperty.CutDrawType.Pierce:
                            return "pack://application:,,,/Resources/Image/Common/ic_pierce.xaml";
                        default:
                            return "pack://application:,,,/Resources/Image/Common/ic_cut.xaml";
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike CutDrawImage, this getter does not skip images, rhinestone pierce paths or guide
        /// lines. Such nodes can have a tooltip while their icon is null. Unlisted types fall back
        /// to the TITLE_OPERATION string.
        /// </summary>
        public string CutDrawTooltip
        {
            get
            {
                if (LayerType == LayerTypes.Object)
                {
                    switch (ScanCanvasObject.AsFreeForm().LineProp.CutDraw)
                    {
                        case LineProperty.CutDrawType.Cut:
                            return RenveLor.Resources.Strings.Resources.LINE_ATTRIBUTE_CUT;
                        case LineProperty.CutDrawType.Draw:
                            return RenveLor.Resources.Strings.Resources.LINE_ATTRIBUTE_DRAW;
                        case LineProperty.CutDrawType.Pierce:
                            return RenveLor.Resources.Strings.Resources.LINE_ATTRIBUTE_PIERCE;
                        default:
                            return RenveLor.Resources.Strings.Resources.TITLE_OPERATION;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        private PropertyBindableCommand visibilityButtonCommand;
        /// <summary>
        /// Created once and reused. The toggle runs inside a HistoryProhibitManager using-scope on
        /// the canvas history manager, which is disposed right after the change. Both visibility
        /// properties are raised afterwards because they are computed from Visible and raise no
        /// notification of their own. Can-execute is always true.
        /// </summary>
        public PropertyBindableCommand VisibilityButtonCommand
        {
            get
            {
                return visibilityButtonCommand ??
                       (visibilityButtonCommand = new PropertyBindableCommand(
                           () =>
                           {
                               using (new HistoryProhibitManager(this.ScanCanvasObject.Manager.HistoryManager))
                               {
                                   ScanCanvasObject.Visible = !ScanCanvasObject.Visible;
                               }
                               RaisePropertyChanged(() => VisibilityImage);
                               RaisePropertyChanged(() => VisibilityImageChecked);
                           }, ()=> true));
            }
        }

        /// <summary>
        /// Returns the eye icon only while the object is visible. It returns null when the object
        /// is hidden, and for Mat or other types.
        /// </summary>
        public string VisibilityImage
        {
            get
            {
                switch (LayerType)
                {
                    case LayerTypes.Object:
                    case LayerTypes.Group:
                    case LayerTypes.Attach:
                        return this.ScanCanvasObject.Visible ? "pack://application:,,,/Resources/Image/Layer/ic_layer_eye.xaml" : null;
                    case LayerTypes.Mat:
                    default:
                        return null;
                }
            }
        }

        private PropertyBindableCommand lockButtonCommand;
        /// <summary>
        /// Works like VisibilityButtonCommand, but the lock is changed through SCObjectImpl.SetLock
        /// with a one-element array instead of a property write.
        /// </summary>
        public PropertyBindableCommand LockButtonCommand
        {
            get
            {
                return lockButtonCommand ??
                       (lockButtonCommand = new PropertyBindableCommand(
                           () =>
                           {
                               using (new HistoryProhibitManager(this.ScanCanvasObject.Manager.HistoryManager))
                               {
                                   ScanCanvasObject.Manager.SCObjectImpl.SetLock(new[] { ScanCanvasObject }, !ScanCanvasObject.Locked);
                               }
                               RaisePropertyChanged(() => LockImage);
                               RaisePropertyChanged(() => LockImageChecked);
                           }, () => true));
            }
        }

        /// <summary>
        /// Returns the lock icon only while the object is locked, and null otherwise or for Mat or
        /// other types.
        /// </summary>
        public string LockImage
        {
            get
            {
                switch (LayerType)
                {
                    case LayerTypes.Object:
                    case LayerTypes.Group:
                    case LayerTypes.Attach:
                        return (this.ScanCanvasObject.Locked) ? "pack://application:,,,/Resources/Image/Layer/ic_layer_lock.xaml" : null;
                    case LayerTypes.Mat:
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Shallow copy through the copy constructor. The clone equals the original because both
        /// wrap the same ScanCanvasObject.
        /// </summary>
        public ITreeViewItemContext Clone()
        {
            return new LayerDisplayObject(this);
        }

        /// <summary>
        /// Delegates to the wrapped object, so nodes are grouped in hash tables by that object.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ScanCanvasObject.GetHashCode();
        }

        public InsertionPosition InsertionPosition { get; set; }

        /// <summary>
        /// The insertion guide is shown exactly when CanDrop would accept the item.
        /// </summary>
        public bool ShouldShowInsertionGuide(IInsertableItemContext orgContext)
        {
            return this.CanDrop(orgContext);
        }

        /// <summary>
        /// Optional predicate from the constructor, evaluated with this node. When it is null,
        /// CanDrop treats it as a pass.
        /// </summary>
        Func<LayerDisplayObject, bool> canDrop;
        /// <summary>
        /// This node is the drop destination. orgContext must be a LayerDisplayObject, because the
        /// direct cast throws for any other type. The optional predicate is checked first, then the
        /// structural rules.
        /// </summary>
        public bool CanDrop(IInsertableItemContext orgContext)
        {
            return (this.canDrop?.Invoke(this) ?? true)
                        && this.CanDrop(this, (LayerDisplayObject)orgContext);
        }

        /// <summary>
        /// Returns true only when the dragged item's parent equals the destination and that parent
        /// is not marked Upper or Top. CanDrop rejects true. For example, dropping a child into its
        /// own parent is refused, but dropping it above that parent is allowed.
        /// </summary>
        private bool checkParent(LayerDisplayObject dstItem, LayerDisplayObject orgItem)
        {

            ITreeViewItemContext par = orgItem.Parent;
            if (par == null)
                return false;
            if (!par.Equals(dstItem))
                return false;
            if (par.InsertionPosition == InsertionPosition.InsertionUpperPosition || par.InsertionPosition == InsertionPosition.InsertionTopPosition)
                return false;
            return true;
        }

        /// <summary>
        /// Every rule must pass for a drop. The dragged item must not be locked, and neither its
        /// parent nor the destination's parent may be a SpecialGroup. The destination may not be a
        /// SpecialGroup unless the insertion is Upper or Top. The item may not be the destination
        /// itself, and the TreeCollection.IsParentDescendant test must be false. Finally, the depth
        /// check in canMergeGroups must pass.
        /// </summary>
        public bool CanDrop(LayerDisplayObject dstItem, LayerDisplayObject orgItem)
        {
            bool oiLocked = orgItem.ScanCanvasObject.Locked;
            bool parNotEqeqDstItem = this.checkParent(dstItem, orgItem);
            bool orgParIsSpecialGroup = (orgItem.Parent as LayerDisplayObject)?.ScanCanvasObject is ScanCanvas.Group.SpecialGroup;
            bool dstParIsSpecialGroup = (dstItem.Parent as LayerDisplayObject)?.ScanCanvasObject is ScanCanvas.Group.SpecialGroup;
            bool dstIsSpecialGroup = dstItem.ScanCanvasObject is ScanCanvas.Group.SpecialGroup && (dstItem.InsertionPosition != InsertionPosition.InsertionUpperPosition && dstItem.InsertionPosition != InsertionPosition.InsertionTopPosition);
            bool orgEqdstItem = orgItem.Equals(dstItem);
            bool isParInSpecGroup = TreeCollection<ITreeViewItemContext>.IsParentDescendant(orgItem, dstItem);
            bool canMerge = this.canMergeGroups(orgItem);
            return !oiLocked && !orgParIsSpecialGroup && !parNotEqeqDstItem && !dstParIsSpecialGroup && !dstIsSpecialGroup && !orgEqdstItem && !isParInSpecGroup && canMerge;
        }

        /// <summary>
        /// Only Group and Attach items are depth-checked; anything else passes. The subtree depth
        /// is the deepest leaf's Hierarchy minus the item's own. Example: a group at level 2 whose
        /// deepest leaf is at level 4 has depth 2. Dropped beside an Object at level 2, 2+2=4 is
        /// allowed. Dropped into a group at level 2 (not Upper or Top), 2+2+1=5 is refused.
        /// </summary>
        private bool canMergeGroups(LayerDisplayObject orgItem)
        {
            if (orgItem.LayerType != LayerTypes.Group && orgItem.LayerType != LayerTypes.Attach)
            {
                return true;
            }

            // 一番深い階数を取得
            int deepestHierarchy = 0;
            getDeepestItemHierarchy(orgItem, ref deepestHierarchy);
            // A group with no children sets deepestHierarchy to its own Hierarchy, which gives 0
            // here.
            int itemToCheckDepth = deepestHierarchy - orgItem.Hierarchy;

            /// 特殊状態図形キャンバスオブジェクト、オブジェクト、インサートポイントが
            /// AND(最も深い階数-挿入図形キャンバスオブジェクトで最大)
            /// <  4なら許可、それ以外は不許可
            /// ※ドロップされたレイヤーが白枠レイヤーの場合ドロップ先の状態に関係なく不許可
            /// ※オブジェクトはアイテムが存在しない場所では上方向に挿入を行うので、
            /// ただし図形からもう1階層下である必要はない(下段が存在しない場所の選択時)
            if (this.LayerType == LayerTypes.Object
                || this.InsertionPosition == InsertionPosition.InsertionUpperPosition
                || this.InsertionPosition == InsertionPosition.InsertionTopPosition)
            {
                return (this.Hierarchy + itemToCheckDepth) <= MAX_LAYER_DEPTH;
            }
            else
            {
                // The extra 1 counts the level added when the dropped group becomes a child of
                // this node.
                return (this.Hierarchy + itemToCheckDepth + 1) <= MAX_LAYER_DEPTH;
            }
        }

        /// <summary>
        ///     ドロップしたグループアイテムの一番深い階層を取得
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="depth"></param>
        public static void getDeepestItemHierarchy(LayerDisplayObject parent, ref int depth)
        {
            if (parent.Children.Count == 0)
            {
                // 階層の深さがdepthよりも大きい
                if (depth < parent.Hierarchy)
                {
                    depth = parent.Hierarchy;
                }
                return;
            }
            foreach (ITreeViewItemContext item in parent.Children)
            {
                getDeepestItemHierarchy((LayerDisplayObject)item, ref depth);
            }
        }

        /// <summary>
        /// Every Equals overload reduces to comparing the wrapped objects' Ids. other must not be
        /// null.
        /// </summary>
        public bool Equals(LayerDisplayObject other)
        {
            return this.Equals(other.ScanCanvasObject);
        }
		
        /// <summary>
        /// other must be a LayerDisplayObject, because the "as" cast yields null for any other type
        /// before it is dereferenced.
        /// </summary>
        public bool Equals(ITreeViewItemContext other)
        {
            LayerDisplayObject other_layer = other as LayerDisplayObject;
            return this.Equals(other_layer.ScanCanvasObject);
        }

        public bool Equals(IScanCanvasObject other)
        {
            return this.ScanCanvasObject.Id.Equals(other.Id);
        }

        /// <summary>
        /// Tree items and canvas objects are compared by Id, so a node equals the canvas object it
        /// wraps. Anything else goes to the base implementation.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other is ITreeViewItemContext)
            {
                return Equals(other as ITreeViewItemContext);
            }
            else if (other is IScanCanvasObject)
            {
                return Equals(other as IScanCanvasObject);
            }

            return base.Equals(other);
        }

        private ObservableCollection<IContextMenuItemContext> attributeContextMenuItemCollection;
        /// <summary>
        ///     属性コンテキストメニュー
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IContextMenuItemContext> AttributeContextMenuItemCollection
        {
            get
            {
                return attributeContextMenuItemCollection;
            }

            // Points every AttributeContextMenuItem in the new collection at this node, so each
            // menu action acts on this layer. value must not be null, because OfType is called on
            // it.
            set
            {
                attributeContextMenuItemCollection = value;

                foreach(AttributeContextMenuItem item in attributeContextMenuItemCollection.OfType<AttributeContextMenuItem>())
                {
                    item.TargetObject = this;
                }

                RaisePropertyChanged(() => AttributeContextMenuItemCollection);
            }
        }

        private ObservableCollection<IContextMenuItemContext> groupContextMenuItemCollection;
        /// <summary>
        /// グループコンテキストメニュー
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IContextMenuItemContext> GroupContextMenuItemCollection
        {
            get
            {
                return groupContextMenuItemCollection;
            }

            // Raises a change notification, unlike the plain ContextMenuItemCollection setter.
            set
            {
                groupContextMenuItemCollection = value;
                RaisePropertyChanged(() => GroupContextMenuItemCollection);
            }
        }

        /// <summary>
        /// Mirrors Visible for Object, Group and Attach layers. Mat and other types always return
        /// false.
        /// </summary>
        public bool VisibilityImageChecked
        {
            get
            {
                switch (LayerType)
                {
                    case LayerTypes.Object:
                    case LayerTypes.Group:
                    case LayerTypes.Attach:
                        return this.ScanCanvasObject.Visible;
                    case LayerTypes.Mat:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Mirrors Locked for Object, Group and Attach layers. Mat and other types always return
        /// false.
        /// </summary>
        public bool LockImageChecked
        {
            get
            {
                switch (LayerType)
                {
                    case LayerTypes.Object:
                    case LayerTypes.Group:
                    case LayerTypes.Attach:
                        return this.ScanCanvasObject.Locked;
                    case LayerTypes.Mat:
                    default:
                        return false;
                }
            }
        }

        private bool isEditing;
        /// <summary>
        /// Starts false from the constructor. A change is raised only when the value actually
        /// changes.
        /// </summary>
        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    RaisePropertyChanged(() => IsEditing);
                }
            }
        }
    }
}
