/*
 * Exercises TreeCollection with xunit facts that build small trees of a minimal row type and
 * compare order as comma-joined names. One fact checks where child and sibling insertions land,
 * that Parent is set, and that GetAllItemList lists each parent before its children. The other
 * checks that Move lifts a row out of its group but leaves a group alone when asked to move it
 * beside its own child.
 */
namespace TORMENEX.Core.Tests
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using TORMENEX.Core.Interface;
    using TORMENEX.Core.Model;

    using Xunit;

    public class TreeCollectionTests
    {
        // A layer row as the tree holds it (LayerDisplayObject's tree part).
        private class Item : ITreeViewItemContext
        {
            public Item(string name) { this.Name = name; }
            public string Name { get; }
            public ITreeViewItemContext Parent { get; set; }
            public ObservableCollectionEx<ITreeViewItemContext> Children { get; set; } = new ObservableCollectionEx<ITreeViewItemContext>();
            public int Hierarchy { get; set; }
            public bool IsSelected { get; set; }
            public bool IsEditing { get; set; }
            public bool IsExpanded { get; set; }
            public Action<ITreeViewItemContext, ITreeViewItemContext> DropAction { get; set; }
            public InsertionPosition InsertionPosition { get; set; }
            public bool ShouldShowInsertionGuide(IInsertableItemContext orgContext) { return true; }
            public bool CanDrop(IInsertableItemContext orgContext) { return true; }
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Names relies on this, since string.Join formats each row through ToString.
            /// </summary>
            public override string ToString() { return this.Name; }
        }

        /// <summary>
        /// Turns a row sequence into one comparable string, so "a,b" means row a then row b.
        /// </summary>
        private static string Names(System.Collections.Generic.IEnumerable<ITreeViewItemContext> items)
        {
            return string.Join(",", items);
        }

        [Fact]
        public void InsertsObjectsTheWayLayerTreeViewModelDoes()
        {
            var tree = new TreeCollection<Item>();
            var changes = 0;
            // Counts TreeChanged raises, and the test only asserts at least one.
            tree.TreeChanged += () => changes++;
            var a = new Item("a");
            var b = new Item("b");
            var group = new Item("group");

            // CreateLayerDisplayObject: a group row gets its children, then the row goes in the layer
            tree.AddChildren(new[] { a, b }, group);
            tree.AddChild(group, null, ItemInsertionPoint.Inside);
            // Inside on an existing group puts c ahead of a and b, as the later "c,a,d,b" shows.
            tree.AddChild(new Item("c"), group, ItemInsertionPoint.Inside);
            var d = new Item("d");
            // Right places d directly after its sibling a, inside a's group.
            tree.AddSibling(d, a, ItemInsertionPosition.Right);
            // Left inserts e and f before group, keeping their given order.
            tree.AddSiblings(new[] { new Item("e"), new Item("f") }, group, ItemInsertionPosition.Left);

            Assert.Equal("e,f,group", Names(tree));
            Assert.Equal("c,a,d,b", Names(group.Children));
            Assert.Same(group, d.Parent);
            // Traced: root rows e and f, then group followed by its children c, a, d and b.
            Assert.Equal("e,f,group,c,a,d,b", Names(tree.GetAllItemList()));
            Assert.True(changes > 0);

            // Remove finds d inside group, not only among root rows.
            tree.Remove(d);
            Assert.Equal("c,a,b", Names(group.Children));
        }

        [Fact]
        public void MovesAnItemOutOfItsGroupButNotIntoItsOwnDescendant()
        {
            var tree = new TreeCollection<Item>();
            var x = new Item("x");
            var a = new Item("a");
            var group = new Item("group");
            tree.AddChildren(new[] { a }, group);
            tree.AddChildren(new[] { x, group });

            // a leaves group for the root, ahead of x, so its Parent becomes null.
            tree.Move(a, x, ItemInsertionPosition.Before);
            Assert.Equal("a,x,group", Names(tree));
            Assert.Null(a.Parent);
            Assert.Empty(group.Children);

            tree.Remove(a);
            tree.AddChild(a, group);
            // a is group's child, so this move is refused and both levels stay unchanged.
            tree.Move(group, a, ItemInsertionPosition.After);
            Assert.Equal("x,group", Names(tree));
            Assert.Equal("a", Names(group.Children));
        }
    }
}
