// Plain stand-in for Xamarin.Mac's AppKit collection views (macOS only): ReloadData asks the data source for the
// sections, items and supplementary views and lays the items out in flow order; selecting items tells the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public struct NSEdgeInsets
    {
        public nfloat Top;
        public nfloat Left;
        public nfloat Bottom;
        public nfloat Right;

        public NSEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }
    }

    public static class NSCollectionElementKind
    {
        public static readonly NSString SectionHeader = new NSString("UICollectionElementKindSectionHeader");
        public static readonly NSString SectionFooter = new NSString("UICollectionElementKindSectionFooter");
    }

    public class NSCollectionViewItem : NSViewController
    {
        public NSCollectionViewItem()
        {
        }

        public NSCollectionViewItem(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionViewItem(NSCoder coder) : base(coder)
        {
        }

        public NSCollectionViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }

        public virtual bool Selected { get; set; }

        public NSCollectionView CollectionView { get; internal set; }

        public NSImageView ImageView { get; set; }

        public NSTextField TextField { get; set; }
    }

    public class NSCollectionViewLayoutAttributes : NSObject
    {
        public CGRect Frame { get; set; }

        public NSIndexPath IndexPath { get; set; }

        public string RepresentedElementKind { get; set; }

        public NSCollectionElementCategory RepresentedElementCategory { get; set; }
    }

    public enum NSCollectionElementCategory : long
    {
        Item = 0,
        SupplementaryView = 1,
    }

    public class NSCollectionViewLayout : NSObject
    {
        public NSCollectionViewLayout()
        {
        }

        public NSCollectionViewLayout(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionViewLayout(NSCoder coder) : base(coder)
        {
        }

        public NSCollectionView CollectionView { get; internal set; }

        public virtual NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect) => new NSCollectionViewLayoutAttributes[0];

        /// <summary>
        /// Does nothing in this stub, where frames are worked out only when ReloadData runs;
        /// AppKit's InvalidateLayout makes the collection view lay its elements out again.
        /// </summary>
        public void InvalidateLayout()
        {
        }
    }

    public enum NSCollectionViewScrollDirection : long
    {
        Vertical = 0,
        Horizontal = 1,
    }

    // items in rows, left to right, wrapping at the collection view's width
    public class NSCollectionViewFlowLayout : NSCollectionViewLayout
    {
        public NSCollectionViewFlowLayout()
        {
        }

        public NSCollectionViewFlowLayout(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionViewFlowLayout(NSCoder coder) : base(coder)
        {
        }

        public CGSize ItemSize { get; set; } = new CGSize(50, 50);

        public CGSize EstimatedItemSize { get; set; }

        public nfloat MinimumInteritemSpacing { get; set; } = 10;

        public nfloat MinimumLineSpacing { get; set; } = 10;

        public NSEdgeInsets SectionInset { get; set; }

        public CGSize HeaderReferenceSize { get; set; }

        public CGSize FooterReferenceSize { get; set; }

        public NSCollectionViewScrollDirection ScrollDirection { get; set; }

        /// <summary>
        /// ScrollDirection, EstimatedItemSize and rect are ignored here. Items always go in rows
        /// from left to right, wrapping at the view's width (10000 when the frame has no width),
        /// and every element is returned. AppKit's flow layout can also lay items out horizontally,
        /// and it returns only the elements that fall in rect.
        /// </summary>
        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            var result = new List<NSCollectionViewLayoutAttributes>();
            var view = CollectionView;
            if (view == null)
            {
                return result.ToArray();
            }
            var width = view.Frame.Width > 0 ? view.Frame.Width : (nfloat)10000;
            nfloat y = 0;
            for (nint section = 0; section < view.NumberOfSections; section++)
            {
                if (HeaderReferenceSize.Height > 0)
                {
                    result.Add(new NSCollectionViewLayoutAttributes { Frame = new CGRect(0, y, width, HeaderReferenceSize.Height), IndexPath = NSIndexPath.FromItemSection(0, section), RepresentedElementKind = NSCollectionElementKind.SectionHeader, RepresentedElementCategory = NSCollectionElementCategory.SupplementaryView });
                    y += HeaderReferenceSize.Height;
                }
                y += SectionInset.Top;
                var x = SectionInset.Left;
                nfloat lineHeight = 0;
                for (nint item = 0; item < view.NumberOfItems(section); item++)
                {
                    var path = NSIndexPath.FromItemSection(item, section);
                    var size = view.SizeOfItem(path, ItemSize);
                    if (x > SectionInset.Left && x + size.Width > width - SectionInset.Right)
                    {
                        x = SectionInset.Left;
                        y += lineHeight + MinimumLineSpacing;
                        lineHeight = 0;
                    }
                    result.Add(new NSCollectionViewLayoutAttributes { Frame = new CGRect(x, y, size.Width, size.Height), IndexPath = path });
                    x += size.Width + MinimumInteritemSpacing;
                    lineHeight = (nfloat)Math.Max(lineHeight, size.Height);
                }
                y += lineHeight + SectionInset.Bottom;
                if (FooterReferenceSize.Height > 0)
                {
                    result.Add(new NSCollectionViewLayoutAttributes { Frame = new CGRect(0, y, width, FooterReferenceSize.Height), IndexPath = NSIndexPath.FromItemSection(0, section), RepresentedElementKind = NSCollectionElementKind.SectionFooter, RepresentedElementCategory = NSCollectionElementCategory.SupplementaryView });
                    y += FooterReferenceSize.Height;
                }
            }
            return result.ToArray();
        }
    }

    public class NSCollectionViewGridLayout : NSCollectionViewFlowLayout
    {
    }

    public interface INSCollectionViewDataSource
    {
    }

    public interface INSCollectionViewDelegate
    {
    }

    public class NSCollectionViewDataSource : NSObject, INSCollectionViewDataSource
    {
        public NSCollectionViewDataSource()
        {
        }

        public NSCollectionViewDataSource(IntPtr handle) : base(handle)
        {
        }

        public virtual nint GetNumberOfSections(NSCollectionView collectionView) => 1;

        public virtual nint GetNumberofItems(NSCollectionView collectionView, nint section) => 0;

        public virtual NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath) => null;

        public virtual NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath) => null;
    }

    public class NSCollectionViewDelegate : NSObject, INSCollectionViewDelegate
    {
        public NSCollectionViewDelegate()
        {
        }

        public NSCollectionViewDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
        }

        public virtual void ItemsDeselected(NSCollectionView collectionView, NSSet indexPaths)
        {
        }

        public virtual NSSet ShouldSelectItems(NSCollectionView collectionView, NSSet indexPaths) => indexPaths;
    }

    public class NSCollectionViewDelegateFlowLayout : NSCollectionViewDelegate
    {
        public NSCollectionViewDelegateFlowLayout()
        {
        }

        public NSCollectionViewDelegateFlowLayout(IntPtr handle) : base(handle)
        {
        }

        public virtual CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath) => CGSize.Empty;

        public virtual CGSize ReferenceSizeForHeader(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) => CGSize.Empty;
    }

    public class NSCollectionView : NSView
    {
        private readonly Dictionary<string, Type> itemClasses = new Dictionary<string, Type>();
        private readonly List<NSCollectionViewItem> items = new List<NSCollectionViewItem>();
        private readonly List<NSView> supplementaryViews = new List<NSView>();
        private NSCollectionViewLayout layout;
        private NSIndexSet selectionIndexes = new NSIndexSet();

        public NSCollectionView()
        {
        }

        public NSCollectionView(CGRect frame) : base(frame)
        {
        }

        public NSCollectionView(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionView(NSCoder coder) : base(coder)
        {
        }

        public INSCollectionViewDataSource DataSource { get; set; }

        public INSCollectionViewDelegate Delegate { get; set; }

        public NSColor[] BackgroundColors { get; set; }

        public bool Selectable { get; set; } = true;

        public bool AllowsMultipleSelection { get; set; }

        public bool AllowsEmptySelection { get; set; } = true;

        public NSCollectionViewLayout CollectionViewLayout
        {
            get { return layout ?? (CollectionViewLayout = new NSCollectionViewFlowLayout()); }
            set
            {
                layout = value;
                if (value != null)
                {
                    value.CollectionView = this;
                }
            }
        }

        public NSCollectionViewItem[] VisibleItems() => items.Where(i => i != null).ToArray();

        // the places of the items, the data source's indexes
        internal int ItemCount => items.Count;

        public NSIndexSet SelectionIndexes
        {
            get { return selectionIndexes; }
            set
            {
                selectionIndexes = value ?? new NSIndexSet();
                for (var i = 0; i < items.Count; i++)
                {
                    if (items[i] != null)
                    {
                        items[i].Selected = selectionIndexes.Contains(i);
                    }
                }
            }
        }

        /// <summary>
        /// Every path is in section 0 here, because the selection is kept as flat indexes; AppKit
        /// gives each selected item its own section.
        /// </summary>
        public NSSet SelectionIndexPaths => new NSSet(selectionIndexes.Select(i => (NSObject)NSIndexPath.FromItemSection((nint)i, 0)).ToArray());

        /// <summary>
        /// Only a data source that derives from NSCollectionViewDataSource is asked here; any other
        /// INSCollectionViewDataSource counts as none and gives zero sections and items, whereas
        /// AppKit asks any object that implements the protocol.
        /// </summary>
        internal nint NumberOfSections => (DataSource as NSCollectionViewDataSource)?.GetNumberOfSections(this) ?? 0;

        internal nint NumberOfItems(nint section) => (DataSource as NSCollectionViewDataSource)?.GetNumberofItems(this, section) ?? 0;

        internal CGSize SizeOfItem(NSIndexPath path, CGSize standard)
        {
            var size = (Delegate as NSCollectionViewDelegateFlowLayout)?.SizeForItem(this, CollectionViewLayout, path) ?? CGSize.Empty;
            return size.IsEmpty ? standard : size;
        }

        public void RegisterClassForItem(Type itemClass, string identifier)
        {
            itemClasses[identifier] = itemClass;
        }

        public void RegisterClassForSupplementaryView(Type viewClass, NSString kind, string identifier)
        {
            itemClasses[identifier] = viewClass;
        }

        // a registered class, else the nib of that name (its first object), else the class of that name
        private NSObject Make(string identifier)
        {
            Type type;
            if (itemClasses.TryGetValue(identifier, out type))
            {
                // a registered class is made with init, as AppKit does
                return (NSObject)Activator.CreateInstance(type);
            }
            var created = new List<NSObject>();
            var fromNib = NibFile.Load(identifier, this, created);
            if (fromNib != null)
            {
                foreach (var o in created)
                {
                    o.AwakeFromNib();
                }
                return fromNib;
            }
            return NibLoader.Create(NibLoader.FindType(identifier) ?? typeof(NSCollectionViewItem));
        }

        /// <summary>
        /// A new object is made on every call in this stub; AppKit reuses items that have left the
        /// view before it makes new ones.
        /// </summary>
        public NSCollectionViewItem MakeItem(string identifier, NSIndexPath indexPath)
        {
            var item = (NSCollectionViewItem)Make(identifier);
            item.CollectionView = this;
            // the item comes with its view loaded
            item.View.NeedsDisplay = true;
            return item;
        }

        public NSView MakeSupplementaryView(NSString elementKind, string identifier, NSIndexPath indexPath)
        {
            var made = Make(identifier);
            return made as NSView ?? (made as NSViewController)?.View;
        }

        // the items load when the view comes into a window, as AppKit loads them at its first layout
        public override void ViewDidMoveToWindow()
        {
            base.ViewDidMoveToWindow();
            if (!loaded)
            {
                ReloadData();
            }
        }

        private bool loaded;

        /// <summary>
        /// Every element the layout returns is made and added at once, and the items list runs
        /// through all sections in layout order, unlike AppKit, which makes items only for the
        /// visible part of the view.
        /// </summary>
        public virtual void ReloadData()
        {
            foreach (var item in items.Where(i => i != null))
            {
                item.View.RemoveFromSuperview();
            }
            foreach (var view in supplementaryViews)
            {
                view.RemoveFromSuperview();
            }
            items.Clear();
            supplementaryViews.Clear();
            var source = DataSource as NSCollectionViewDataSource;
            if (source == null)
            {
                return;
            }
            loaded = true;
            foreach (var attributes in CollectionViewLayout.GetLayoutAttributesForElements(Bounds))
            {
                if (attributes.RepresentedElementKind != null)
                {
                    var view = source.GetView(this, new NSString(attributes.RepresentedElementKind), attributes.IndexPath);
                    if (view != null)
                    {
                        view.Frame = attributes.Frame;
                        supplementaryViews.Add(view);
                        AddSubview(view);
                    }
                    continue;
                }
                // an item the data source does not give keeps its place: the items stay at the data source's indexes
                var item = source.GetItem(this, attributes.IndexPath);
                if (item == null)
                {
                    items.Add(null);
                    continue;
                }
                item.CollectionView = this;
                item.View.Frame = attributes.Frame;
                item.Selected = selectionIndexes.Contains(items.Count);
                items.Add(item);
                AddSubview(item.View);
            }
        }

        public NSCollectionViewItem ItemAtIndex(nint index) => index >= 0 && index < items.Count ? items[(int)index] : null;

        /// <summary>
        /// The section is ignored here. indexPath.Item indexes the flat list of all sections'
        /// items, so with more than one section the result differs from AppKit, which finds the
        /// item within the given section.
        /// </summary>
        public NSCollectionViewItem GetItem(NSIndexPath indexPath) => ItemAtIndex(indexPath.Item);

        public CGRect FrameForItemAtIndex(nint index) => ItemAtIndex(index)?.View.Frame ?? CGRect.Empty;

        public NSIndexPath GetIndexPath(NSCollectionViewItem item)
        {
            var index = items.IndexOf(item);
            return index < 0 ? null : NSIndexPath.FromItemSection(index, 0);
        }

        /// <summary>
        /// scrollPosition is ignored and sections are dropped, so paths with the same item number
        /// in different sections select the same flat index; AppKit keeps the sections and scrolls
        /// to the selection.
        /// </summary>
        public void SelectItems(NSSet indexPaths, NSCollectionViewScrollPosition scrollPosition)
        {
            SelectionIndexes = NSIndexSet.FromArray(indexPaths.OfType<NSIndexPath>().Select(p => (int)p.Item).ToArray());
        }

        public void DeselectAll(NSObject sender)
        {
            SelectionIndexes = new NSIndexSet();
        }

        // the host's "pick": what a click on an item does
        public void Pick(nint index)
        {
            if (!Selectable || ItemAtIndex(index) == null || items[(int)index].View.Hidden)
            {
                return;
            }
            var paths = new NSSet(NSIndexPath.FromItemSection(index, 0));
            var collectionDelegate = Delegate as NSCollectionViewDelegate;
            if (collectionDelegate != null)
            {
                paths = collectionDelegate.ShouldSelectItems(this, paths);
                if (paths == null || paths.Count == 0)
                {
                    return;
                }
            }
            SelectionIndexes = new NSIndexSet(index);
            collectionDelegate?.ItemsSelected(this, paths);
        }
    }

    [Flags]
    public enum NSCollectionViewScrollPosition : ulong
    {
        None = 0,
        Top = 1,
        CenteredVertically = 2,
    }
}
