/*
 * Preserves group expansion in a layer tree across a change. Construction suspends tree updates
 * and remembers the group items: selected ones by default, or all when keepAll is set. Dispose
 * copies each remembered item's IsExpanded onto the item with the same ScanCanvasObject Id in the
 * current tree, then resumes updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMENEX.Core.Model;
using TORMENEX.Core.Interface;
using RenveLor.Resources.Strings;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Core.DisplayObjects;
using System.Runtime.CompilerServices;

namespace RenveLor.Core.ViewModels
{
    class ExpandedKeeper : IDisposable
    {
        private TreeCollection<LayerDisplayObject> treeCollection;
        private List<ITreeViewItemContext> selectedItems;
        private IDisposable treeUpdating;

        public ExpandedKeeper(TreeCollection<LayerDisplayObject> tree, bool keepAll = false)
        {
            this.treeUpdating = tree.StopUpdating();
            this.treeCollection = tree;
            this.selectedItems = keepAll ? this.treeCollection.GetAllItemList().Where(IsGroup).ToList() : this.treeCollection.GetAllSelectedItemList().Where(IsGroup).ToList();
        }

        private void RestoreExpanded(IList<ITreeViewItemContext> selected)
        {
            // References are held rather than copied values, so the value copied is what the old
            // object holds at Dispose time. For example, if old group Id 5 is expanded and is
            // rebuilt as a new object with Id 5, the new object becomes expanded; an Id no longer
            // in the tree is skipped.
            foreach (LayerDisplayObject item in selected)
            {
                LayerDisplayObject item2 = this.treeCollection.GetAllItemList().OfType<LayerDisplayObject>().FirstOrDefault((LayerDisplayObject surce) => surce.ScanCanvasObject.Id == item.ScanCanvasObject.Id);
                if (item2 != null)
                {
                    item2.IsExpanded = item.IsExpanded;
                }
                if (IsGroup(item))
                {
                    this.RestoreExpanded(item.Children);
                }
            }
        }

        private bool IsGroup(ITreeViewItemContext item)
		{
            var l = item as LayerDisplayObject;
			if (l == null)
				return false;
			// Any LayerDisplayObject whose type is not Object counts as a group; other item types
			// never do.
			return l.LayerType != LayerTypes.Object;
		}

        #region IDisposable Members

        public void Dispose()
        {
            this.RestoreExpanded(this.selectedItems);
            this.treeUpdating.Dispose();
        }

        #endregion
    }
}
