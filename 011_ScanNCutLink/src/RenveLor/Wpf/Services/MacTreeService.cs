/*
 * Implements IMacTreeService with bodies that do nothing. Adding one or several objects as
 * children or siblings, and removing them, all return at once and change no layer tree state.
 * Callers may invoke any method, in any order and with any arguments including null, without
 * effect.
 */
using System.Collections.Generic;
using TORMENEX.Core.Model;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    /// <summary>
    /// レイヤツリーに登録するサービスクラス
    /// </summary>
    public class MacTreeService : IMacTreeService
    {
        public void AddChild(LayerDisplayObject addedObject, LayerDisplayObject targetContainer, ItemInsertionPoint itemInsertionPoint)
        {
            //nop
        }

        public void AddSibling(LayerDisplayObject addedObject, LayerDisplayObject target, ItemInsertionPosition isInsertAfter)
        {
            //nop
        }

        public void Remove(LayerDisplayObject removedObject)
        {
            //nop
        }

        public void AddChildren(IList<LayerDisplayObject> addedObjects, LayerDisplayObject targetContainer,
            ItemInsertionPoint itemInsertionPoint)
        {
            //nop
        }

        public void AddSiblings(IList<LayerDisplayObject> addedObjects, LayerDisplayObject target, ItemInsertionPosition isInsertAfter)
        {
            //nop
        }

        public void Remove(IList<LayerDisplayObject> removedObjects)
        {
            //nop
        }
    }
}
