/*
 * Edits the layer tree. Layers are removed, or added either as children of a container or as
 * siblings of a target. Child insertion defaults to the tail, while sibling placement has no
 * default and must be given. The list overloads at the end mirror the single-item methods.
 */
using TORMENEX.Core.Model;
using RenveLor.Core.DisplayObjects;
using System.Collections.Generic;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// レイヤーツリーを操作するインターフェース
    /// </summary>
    public interface IMacTreeService
    {
        /// <summary>
        /// レイヤーツリーからレイヤーを削除します。
        /// 選択状態の時に背景色を適切に変更するために、処理を分割しました。
        /// </summary>
        /// <param name="removedObject"></param>
        void Remove(LayerDisplayObject removedObject);

        /// <summary>
        /// レイヤーツリーに子要素を追加します。
        /// </summary>
        /// <param name="addedObject"></param>
        /// <param name="targetContainer"></param>
        /// <param name="itemInsertionPoint">子要素を追加する位置（リストの前/後ろ）を指定します。</param>
        void AddChild(LayerDisplayObject addedObject, LayerDisplayObject targetContainer, ItemInsertionPoint itemInsertionPoint = ItemInsertionPoint.AddTail);

        /// <summary>
        /// 選択しているレイヤーが属しているコンテナ内のレイヤーに新しいレイヤーを追加します。
        /// </summary>
        /// <param name="addedObject"></param>
        /// <param name="target"></param>
        /// <param name="isInsertAfter"></param>
        void AddSibling(LayerDisplayObject addedObject, LayerDisplayObject target, ItemInsertionPosition isInsertAfter);


        void Remove(IList<LayerDisplayObject> removedObject);
        /// <summary>
        /// As with AddChild, the children are appended at the tail of the container unless another
        /// insertion point is passed.
        /// </summary>
        void AddChildren(IList<LayerDisplayObject> addedObject, LayerDisplayObject targetContainer, ItemInsertionPoint itemInsertionPoint = ItemInsertionPoint.AddTail);
        /// <summary>
        /// As with AddSibling, the position relative to the target must be stated, because no
        /// default is given.
        /// </summary>
        void AddSiblings(IList<LayerDisplayObject> addedObject, LayerDisplayObject target, ItemInsertionPosition isInsertAfter);
    }
}
