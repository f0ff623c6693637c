/*
 * Builds short debug strings for canvas layers, object messages and layer collections. Each one is
 * formatted as title/value pairs through DebugManager.Instance.GetTitleAndDataString. Identifiers
 * are read by casting objects to ICollectable, so every object passed in must implement that
 * interface.
 */
using TORMENEX.Core.Utils.DebugManager;
using RenveLor.Core.Models;
using ScanCanvas;
using ScanCanvas.Messages;
using System.Linq;
namespace RenveLor.Core.Utils
{
    public static class DebugUtil
    {
        /// <summary>
        /// ScanCanvasのレイヤーを表す文字列を取得する
        /// </summary>
        public static string GetLayerInfo(IScanCanvasObject sco)
        {
            // Free-form is tested before group, so an object that reports both is shown as
            // FreeForm. A null or empty Name is shown as the placeholder label instead.
            return DebugManager.Instance.GetTitleAndDataString(
                "name", sco.Name == null || sco.Name == string.Empty ? "名前なし" : sco.Name,
                "type", (sco.IsFreeForm() ? "FreeForm" : (sco.IsGroup() ? "Group" : "その他")),
                "id", ((ICollectable)sco).Id.ToString()
                );
        }

        /// <summary>
        /// SCObject系メッセージ情報を表す文字列を取得する
        /// </summary>
        public static string GetSCObjectMessage_Base(SCObjectMessage_Base message)
        {
            var targetContainer = message.Param.TargetContainer as IGroup;
            var targetContainer_Layer = message.Param.TargetContainer as ILayer;
            string targetContainerId = string.Empty;
            // A group container is checked before a layer one. If the container is neither, or is
            // null, the Id column stays an empty string.
            if (targetContainer != null)
            {
                targetContainerId = ((ICollectable)targetContainer).Id.ToString();
            }
            else if (targetContainer_Layer != null)
            {
                targetContainerId = ((ICollectable)targetContainer_Layer).Id.ToString();
            }
            return DebugManager.Instance.GetTitleAndDataString(
                "Param.SCObject.Id", ((ICollectable)message.Param.SCObject).Id,
                "Param.Target.Id", ((ICollectable)message.Param.Target)?.Id,
                "Param.TargetContainerのId", targetContainerId,
                "Param.IsInsertAfter", message.Param.IsInsertAfter
                );

        }

        /// <summary>
        /// レイヤーが持つオブジェクトのコレクションを文字列表現したものを返す
        /// </summary>
        public static string GetLayerDisplayObjectCollection<T>(System.Collections.ObjectModel.ObservableCollection<T> collection)
        where T : RenveLor.Core.Models.IScanCanvasObjectOwner
        {
            // Joins the owners' object Ids in collection order. For example, Ids 3 and 5 give
            // "[3,5]", and an empty collection gives "[]".
            return $@"[{string.Join(",", collection.Select(item => ((ICollectable)item.ScanCanvasObject).Id))}]";
        }

    }
}
