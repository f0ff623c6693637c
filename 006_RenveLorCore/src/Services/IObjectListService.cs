/*
 * Supplies the object modes and control modes a panel lists, with a display object for each mode.
 * Object categories come back as an ObservableCollection so bound views can observe changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// オブジェクトパネル/コントロールパネルの一覧を返すサービス
    /// </summary>
    public interface IObjectListService
    {
        IEnumerable<ObjectTypes> GetObjectList();

        ObjectModeDisplayObject GetObjectDisplayObject(ObjectTypes objectType);

        ObservableCollection<ObjectCategory> GetObjectCategoryCollection();

        IEnumerable<ControlModeTypes> GetControlList();

        ControlModeDisplayObject GetControlDisplayObject(ControlModeTypes controlMode);
    }
}
