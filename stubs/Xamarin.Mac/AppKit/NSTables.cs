// Plain stand-in for Xamarin.Mac's AppKit table and outline views (macOS only): ReloadData asks the data source
// for the rows (and children) and the delegate for each row's view, as AppKit does for the rows it shows;
// selecting a row asks the delegate and tells it.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Builds a view for every row up front from the data source and delegate, stacks the row views
    /// from y 0, and keeps the selection as a sorted set of row indexes. The outline view flattens
    /// the expanded tree into that same row list and reuses the table's loop.
    /// </summary>
    public enum NSTableViewSelectionHighlightStyle : long
    {
        None = -1,
        Regular = 0,
        SourceList = 1,
    }

    public enum NSTableViewDropOperation : ulong
    {
        On = 0,
        Above = 1,
    }

    public class NSTableColumn : NSObject
    {
        public NSTableColumn()
        {
        }

        public NSTableColumn(string identifier)
        {
            Identifier = identifier;
        }

        public NSTableColumn(IntPtr handle) : base(handle)
        {
        }

        public NSTableColumn(NSCoder coder) : base(coder)
        {
        }

        public string Identifier { get; set; }

        public string Title { get; set; }

        public nfloat Width { get; set; } = 100;
    }

    public class NSTableCellView : NSView
    {
        public NSTableCellView()
        {
        }

        public NSTableCellView(CGRect frame) : base(frame)
        {
        }

        public NSTableCellView(IntPtr handle) : base(handle)
        {
        }

        public NSTableCellView(NSCoder coder) : base(coder)
        {
        }

        public NSTextField TextField { get; set; }

        public NSImageView ImageView { get; set; }

        public NSObject ObjectValue { get; set; }

        public virtual NSBackgroundStyle BackgroundStyle { get; set; }
    }

    public class NSTableRowView : NSView
    {
        private readonly List<NSView> columns = new List<NSView>();

        public NSTableRowView()
        {
        }

        public NSTableRowView(IntPtr handle) : base(handle)
        {
        }

        public NSTableRowView(NSCoder coder) : base(coder)
        {
        }

        public virtual bool Selected { get; set; }

        public NSColor BackgroundColor { get; set; }

        public NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }

        public virtual NSBackgroundStyle InteriorBackgroundStyle => Selected ? NSBackgroundStyle.Emphasized : NSBackgroundStyle.Normal;

        public nint NumberOfColumns => columns.Count;

        public NSView ViewAtColumn(nint column) => column >= 0 && column < columns.Count ? columns[(int)column] : null;

        internal void SetColumns(IEnumerable<NSView> views)
        {
            foreach (var v in columns)
            {
                v.RemoveFromSuperview();
            }
            columns.Clear();
            foreach (var v in views)
            {
                columns.Add(v);
                if (v != null)
                {
                    AddSubview(v);
                }
            }
        }

        /// <summary>
        /// Empty and not called anywhere in this stub, while AppKit's row view draws the selection
        /// and the background itself.
        /// </summary>
        public virtual void DrawSelection(CGRect dirtyRect)
        {
        }

        public virtual void DrawBackground(CGRect dirtyRect)
        {
        }
    }

    public interface INSTableViewDataSource
    {
    }

    public interface INSTableViewDelegate
    {
    }

    public class NSTableViewDataSource : NSObject, INSTableViewDataSource
    {
        public NSTableViewDataSource()
        {
        }

        public NSTableViewDataSource(IntPtr handle) : base(handle)
        {
        }

        public virtual nint GetRowCount(NSTableView tableView) => 0;

        public virtual NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        public virtual void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row)
        {
        }
    }

    public class NSTableViewDelegate : NSObject, INSTableViewDelegate
    {
        public NSTableViewDelegate()
        {
        }

        public NSTableViewDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        public virtual NSTableRowView CoreGetRowView(NSTableView tableView, nint row) => null;

        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;

        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;

        public virtual bool SelectionShouldChange(NSTableView tableView) => true;

        public virtual void SelectionDidChange(NSNotification notification)
        {
        }
    }

    // a table's source that is its data source and delegate at once
    public class NSTableViewSource : NSObject, INSTableViewDataSource, INSTableViewDelegate
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;

        public virtual NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;

        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;

        public virtual void SelectionDidChange(NSNotification notification)
        {
        }
    }

    public class NSTableView : NSControl
    {
        private readonly List<NSTableColumn> columns = new List<NSTableColumn>();
        private readonly Dictionary<string, Func<NSView>> prototypes = new Dictionary<string, Func<NSView>>();
        protected readonly List<NSTableRowView> rowViews = new List<NSTableRowView>();
        private readonly SortedSet<nint> selected = new SortedSet<nint>();

        public NSTableView()
        {
            // A table made in code starts with one column named "column" here, while in AppKit it
            // starts with none.
            columns.Add(new NSTableColumn("column"));
        }

        public NSTableView(CGRect frame) : base(frame)
        {
            columns.Add(new NSTableColumn("column"));
        }

        public NSTableView(IntPtr handle) : base(handle)
        {
            columns.Add(new NSTableColumn("column"));
        }

        public NSTableView(NSCoder coder) : base(coder)
        {
            columns.Add(new NSTableColumn("column"));
        }

        public INSTableViewDataSource DataSource { get; set; }

        public INSTableViewDelegate Delegate { get; set; }

        public NSTableViewSource Source
        {
            get { return DataSource as NSTableViewSource; }
            set
            {
                DataSource = value;
                Delegate = value;
            }
        }

        public NSTableColumn[] TableColumns() => columns.ToArray();

        public void AddColumn(NSTableColumn tableColumn) => columns.Add(tableColumn);

        public void RemoveColumn(NSTableColumn tableColumn) => columns.Remove(tableColumn);

        public nfloat RowHeight { get; set; } = 17;

        /// <summary>
        /// Only stored: selection here never checks this or AllowsEmptySelection, while AppKit
        /// applies both to the user's clicks.
        /// </summary>
        public bool AllowsMultipleSelection { get; set; }

        public bool AllowsEmptySelection { get; set; } = true;

        public NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }

        public NSView HeaderView { get; set; }

        public NSColor BackgroundColor { get; set; }

        public nint ClickedRow { get; set; } = -1;

        public virtual nint RowCount => RowTotal();

        public nint SelectedRow => selected.Count > 0 ? selected.Min : -1;

        public nint SelectedRowCount => selected.Count;

        public NSIndexSet SelectedRows => NSIndexSet.FromArray(selected.Select(i => (int)i).ToArray());

        public NSIndexSet SelectedColumns => new NSIndexSet();

        // nib prototypes: what makes a new view for a view identifier (its objects, awoken)
        public void RegisterPrototype(string identifier, Func<NSView> make)
        {
            prototypes[identifier] = make;
        }

        /// <summary>
        /// An unknown identifier yields a new view of the type named by it, or a plain cell view,
        /// where AppKit returns null. Views are never reused from a queue as they are in AppKit.
        /// </summary>
        public virtual NSView MakeView(string identifier, NSObject owner)
        {
            Func<NSView> make;
            NSView view;
            if (prototypes.TryGetValue(identifier ?? string.Empty, out make))
            {
                view = make();
            }
            else
            {
                var type = NibLoader.FindType(identifier ?? string.Empty);
                view = (NSView)NibLoader.Create(type != null && typeof(NSView).IsAssignableFrom(type) ? type : typeof(NSTableCellView));
            }
            view.Identifier = identifier;
            var cell = view as NSTableCellView;
            if (cell != null && cell.TextField == null)
            {
                cell.TextField = new NSTextField { Editable = false };
                cell.AddSubview(cell.TextField);
            }
            if (make == null)
            {
                view.AwakeFromNib();
            }
            return view;
        }

        protected virtual nint RowTotal()
        {
            var source = DataSource as NSTableViewDataSource;
            if (source != null)
            {
                return source.GetRowCount(this);
            }
            return (DataSource as NSTableViewSource)?.GetRowCount(this) ?? 0;
        }

        protected virtual NSView ViewForRow(NSTableColumn column, nint row)
        {
            NSView view = null;
            var tableDelegate = Delegate as NSTableViewDelegate;
            if (tableDelegate != null)
            {
                view = tableDelegate.GetViewForItem(this, column, row);
            }
            else if (Delegate is NSTableViewSource source)
            {
                view = source.GetViewForItem(this, column, row);
            }
            return view ?? CellFor(column, (DataSource as NSTableViewDataSource)?.GetObjectValue(this, column, row) ?? (DataSource as NSTableViewSource)?.GetObjectValue(this, column, row));
        }

        // a row with no delegate's view: the column's cell showing the data source's object value
        protected NSView CellFor(NSTableColumn column, NSObject value)
        {
            if (value == null)
            {
                return null;
            }
            var cell = (NSTableCellView)MakeView(column.Identifier, this);
            cell.ObjectValue = value;
            cell.TextField.StringValue = value.ToString();
            return cell;
        }

        protected virtual NSTableRowView RowViewFor(nint row) => (Delegate as NSTableViewDelegate)?.CoreGetRowView(this, row);

        /// <summary>
        /// Makes views for all rows, not only the visible ones as AppKit does. For example, row
        /// heights 17 and 20 give frames at y 0 and y 17.
        /// </summary>
        public virtual void ReloadData()
        {
            foreach (var r in rowViews)
            {
                r.RemoveFromSuperview();
            }
            rowViews.Clear();
            var count = RowTotal();
            nfloat y = 0;
            for (nint row = 0; row < count; row++)
            {
                var rowView = RowViewFor(row) ?? new NSTableRowView();
                rowView.SetColumns(columns.Select(c => ViewForRow(c, row)));
                var height = RowHeightOf(row);
                rowView.Frame = new CGRect(0, y, Frame.Width, height);
                y += height;
                rowView.Selected = selected.Contains(row);
                rowViews.Add(rowView);
                AddSubview(rowView);
            }
            selected.RemoveWhere(i => i >= count);
        }

        protected virtual nfloat RowHeightOf(nint row)
        {
            return (Delegate as NSTableViewDelegate)?.GetRowHeight(this, row) ?? (Delegate as NSTableViewSource)?.GetRowHeight(this, row) ?? RowHeight;
        }

        /// <summary>
        /// makeIfNecessary is ignored: a row outside the built rows gives null, where AppKit makes
        /// the view when asked to.
        /// </summary>
        public NSTableRowView GetRowView(nint row, bool makeIfNecessary) => row >= 0 && row < rowViews.Count ? rowViews[(int)row] : null;

        public NSView GetView(nint column, nint row, bool makeIfNecessary) => GetRowView(row, makeIfNecessary)?.ViewAtColumn(column);

        public nint RowForView(NSView view)
        {
            for (var i = 0; i < rowViews.Count; i++)
            {
                if (view != null && view.IsDescendantOf(rowViews[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public nint GetRow(CGPoint point)
        {
            for (var i = 0; i < rowViews.Count; i++)
            {
                if (point.Y >= rowViews[i].Frame.Y && point.Y < rowViews[i].Frame.Bottom)
                {
                    return i;
                }
            }
            return -1;
        }

        public CGRect RectForRow(nint row) => GetRowView(row, false)?.Frame ?? CGRect.Empty;

        public bool IsRowSelected(nint row) => selected.Contains(row);

        protected virtual bool MaySelect(nint row)
        {
            var tableDelegate = Delegate as NSTableViewDelegate;
            return tableDelegate == null || (tableDelegate.SelectionShouldChange(this) && tableDelegate.ShouldSelectRow(this, row));
        }

        protected virtual void SelectionChanged()
        {
            for (var i = 0; i < rowViews.Count; i++)
            {
                rowViews[i].Selected = selected.Contains(i);
            }
            var notification = new NSNotification("NSTableViewSelectionDidChangeNotification", this);
            (Delegate as NSTableViewDelegate)?.SelectionDidChange(notification);
            (Delegate as NSTableViewSource)?.SelectionDidChange(notification);
        }

        public void SelectRow(nint row, bool byExtendingSelection)
        {
            SelectRows(new NSIndexSet(row), byExtendingSelection);
        }

        public void SelectRows(NSIndexSet indexes, bool byExtendingSelection)
        {
            if (!byExtendingSelection)
            {
                selected.Clear();
            }
            foreach (var i in indexes)
            {
                selected.Add((nint)i);
            }
            SelectionChanged();
        }

        // the host's "pick": what a click on a row does
        public void Pick(nint row)
        {
            if (row < 0 || row >= RowTotal() || !MaySelect(row))
            {
                return;
            }
            ClickedRow = row;
            SelectRow(row, false);
            PerformClick(this);
        }

        public void DeselectRow(nint row)
        {
            if (selected.Remove(row))
            {
                SelectionChanged();
            }
        }

        public void DeselectAll(NSObject sender)
        {
            if (selected.Count > 0)
            {
                selected.Clear();
                SelectionChanged();
            }
        }

        /// <summary>
        /// BeginUpdates, EndUpdates, ScrollRowToVisible and EditColumn do nothing here, unlike
        /// AppKit, which batches changes, scrolls and starts editing.
        /// </summary>
        public void BeginUpdates()
        {
        }

        public void EndUpdates()
        {
        }

        public void ScrollRowToVisible(nint row)
        {
        }

        public void EditColumn(nint column, nint row, NSEvent theEvent, bool select)
        {
        }

        private NSDragOperation localDragMask = NSDragOperation.All;
        private NSDragOperation externalDragMask = NSDragOperation.Copy;

        public NSDragOperation DraggingSourceOperationMaskForLocal(bool flag) => flag ? localDragMask : externalDragMask;

        public void SetDraggingSourceOperationMask(NSDragOperation mask, bool isLocal)
        {
            if (isLocal)
            {
                localDragMask = mask;
            }
            else
            {
                externalDragMask = mask;
            }
        }
    }

    public interface INSOutlineViewDataSource
    {
    }

    public interface INSOutlineViewDelegate
    {
    }

    public class NSOutlineViewDataSource : NSObject, INSOutlineViewDataSource
    {
        public NSOutlineViewDataSource()
        {
        }

        public NSOutlineViewDataSource(IntPtr handle) : base(handle)
        {
        }

        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;

        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;

        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

        public virtual INSPasteboardWriting PasteboardWriterForItem(NSOutlineView outlineView, NSObject item) => null;

        public virtual void DraggingSessionWillBegin(NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSArray draggedItems)
        {
        }

        public virtual NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => NSDragOperation.None;

        public virtual bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => false;
    }

    public class NSOutlineViewDelegate : NSObject, INSOutlineViewDelegate
    {
        public NSOutlineViewDelegate()
        {
        }

        public NSOutlineViewDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

        public virtual NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item) => null;

        public virtual nfloat GetRowHeight(NSOutlineView outlineView, NSObject item) => outlineView.RowHeight;

        public virtual bool ShouldSelectItem(NSOutlineView outlineView, NSObject item) => true;

        public virtual bool SelectionShouldChange(NSOutlineView outlineView) => true;

        public virtual void SelectionDidChange(NSNotification notification)
        {
        }

        public virtual void ItemDidExpand(NSNotification notification)
        {
        }

        public virtual void ItemDidCollapse(NSNotification notification)
        {
        }
    }

    public class NSOutlineView : NSTableView
    {
        public static readonly NSString ItemDidExpandNotification = new NSString("NSOutlineViewItemDidExpandNotification");
        public static readonly NSString ItemDidCollapseNotification = new NSString("NSOutlineViewItemDidCollapseNotification");

        private readonly List<Tuple<NSObject, int>> rows = new List<Tuple<NSObject, int>>();
        private readonly HashSet<NSObject> expanded = new HashSet<NSObject>();

        public NSOutlineView()
        {
        }

        public NSOutlineView(IntPtr handle) : base(handle)
        {
        }

        public NSOutlineView(NSCoder coder) : base(coder)
        {
        }

        public new NSOutlineViewDataSource DataSource { get; set; }

        public new NSOutlineViewDelegate Delegate { get; set; }

        /// <summary>
        /// This is always the first column and is read-only here, while in AppKit it is a settable
        /// property.
        /// </summary>
        public NSTableColumn OutlineTableColumn => TableColumns().FirstOrDefault();

        public nfloat IndentationPerLevel { get; set; } = 16;

        private NSOutlineViewDataSource Source => DataSource as NSOutlineViewDataSource;

        private NSOutlineViewDelegate OutlineDelegate => Delegate as NSOutlineViewDelegate;

        // the visible rows: the root's children, and the children of each expanded item
        private void Flatten()
        {
            rows.Clear();
            AddChildren(null, 0);
        }

        private void AddChildren(NSObject parent, int level)
        {
            if (Source == null)
            {
                return;
            }
            var count = Source.GetChildrenCount(this, parent);
            for (nint i = 0; i < count; i++)
            {
                var child = Source.GetChild(this, i, parent);
                rows.Add(Tuple.Create(child, level));
                if (expanded.Contains(child) && Source.ItemExpandable(this, child))
                {
                    AddChildren(child, level + 1);
                }
            }
        }

        protected override nint RowTotal()
        {
            Flatten();
            return rows.Count;
        }

        protected override NSView ViewForRow(NSTableColumn column, nint row)
        {
            var item = ItemAtRow(row);
            return OutlineDelegate != null ? OutlineDelegate.GetView(this, column, item) : CellFor(column, Source?.GetObjectValue(this, column, item));
        }

        protected override NSTableRowView RowViewFor(nint row) => OutlineDelegate?.RowViewForItem(this, ItemAtRow(row));

        protected override nfloat RowHeightOf(nint row) => OutlineDelegate?.GetRowHeight(this, ItemAtRow(row)) ?? RowHeight;

        protected override bool MaySelect(nint row)
        {
            var d = OutlineDelegate;
            return d == null || (d.SelectionShouldChange(this) && d.ShouldSelectItem(this, ItemAtRow(row)));
        }

        protected override void SelectionChanged()
        {
            for (var i = 0; i < rowViews.Count; i++)
            {
                rowViews[i].Selected = IsRowSelected(i);
            }
            OutlineDelegate?.SelectionDidChange(new NSNotification("NSOutlineViewSelectionDidChangeNotification", this));
        }

        public NSObject ItemAtRow(nint row) => row >= 0 && row < rows.Count ? rows[(int)row].Item1 : null;

        public nint RowForItem(NSObject item) => rows.FindIndex(r => Equals(r.Item1, item));

        public nint LevelForItem(NSObject item) => rows.FirstOrDefault(r => Equals(r.Item1, item))?.Item2 ?? -1;

        public NSObject GetParent(NSObject item)
        {
            var index = RowForItem(item);
            var level = LevelForItem(item);
            for (var i = index - 1; i >= 0; i--)
            {
                if (rows[(int)i].Item2 < level)
                {
                    return rows[(int)i].Item1;
                }
            }
            return null;
        }

        public bool IsExpandable(NSObject item) => Source?.ItemExpandable(this, item) ?? false;

        public bool IsItemExpanded(NSObject item) => item != null && expanded.Contains(item);

        /// <summary>
        /// expandChildren is ignored: only this item opens, where AppKit also expands its
        /// descendants when it is true.
        /// </summary>
        public virtual void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item == null || !IsExpandable(item))
            {
                return;
            }
            expanded.Add(item);
            ReloadData();
            NSNotificationCenter.DefaultCenter.PostNotificationName(ItemDidExpandNotification, this);
            OutlineDelegate?.ItemDidExpand(new NSNotification(ItemDidExpandNotification, this));
        }

        public void ExpandItem(NSObject item)
        {
            ExpandItem(item, false);
        }

        /// <summary>
        /// collapseChildren is ignored. Expanded descendants stay marked and reappear open when
        /// this item is expanded again, unlike AppKit when it is true.
        /// </summary>
        public virtual void CollapseItem(NSObject item, bool collapseChildren)
        {
            if (item == null || !expanded.Remove(item))
            {
                return;
            }
            ReloadData();
            NSNotificationCenter.DefaultCenter.PostNotificationName(ItemDidCollapseNotification, this);
            OutlineDelegate?.ItemDidCollapse(new NSNotification(ItemDidCollapseNotification, this));
        }

        public void CollapseItem(NSObject item)
        {
            CollapseItem(item, false);
        }

        /// <summary>
        /// Rebuilds every row, not just this item as AppKit does.
        /// </summary>
        public void ReloadItem(NSObject item)
        {
            ReloadData();
        }

        public void ReloadItem(NSObject item, bool reloadChildren)
        {
            ReloadData();
        }
    }

    public class NSArrayController : NSObject
    {
        private readonly NSMutableArray content = new NSMutableArray();

        public NSArrayController()
        {
        }

        public NSArrayController(IntPtr handle) : base(handle)
        {
        }

        public NSArrayController(NSCoder coder) : base(coder)
        {
        }

        public NSObject[] ArrangedObjects() => content.ToArray();

        // the key a table's content binding reads; each change of the content tells its observers
        [Export("arrangedObjects")]
        internal NSArray Arranged => new NSArray(content);

        public NSObject Content
        {
            get { return content; }
            set
            {
                WillChangeValue("arrangedObjects");
                content.RemoveAllObjects();
                foreach (var obj in value as NSArray ?? new NSArray())
                {
                    content.Add(obj);
                }
                DidChangeValue("arrangedObjects");
            }
        }

        public nuint SelectionIndex { get; set; }

        public void AddObject(NSObject obj)
        {
            WillChangeValue("arrangedObjects");
            content.Add(obj);
            DidChangeValue("arrangedObjects");
        }

        /// <summary>
        /// Empty: the object stays in the content, unlike AppKit, which removes it.
        /// </summary>
        public void Remove(NSObject obj)
        {
        }
    }
}
