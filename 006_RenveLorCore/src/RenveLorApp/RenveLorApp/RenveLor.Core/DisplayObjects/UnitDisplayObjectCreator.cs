/*
 * Exposes measurement units for selection, using the long display names and the unit collection
 * held by the shared UnitManager instance.
 */
using System.Collections.ObjectModel;

using static ScanCanvas.Geometry.UnitConverter;

using RenveLor.Core.Models;

namespace RenveLor.Core.DisplayObjects
{
    public class UnitDisplayObjectCreator : TORMENEX.Core.DisplayObject.PropertyDisplayObjectCreator<Unit>
    {
        protected override string GetDisplayName (Unit modelValue)
        {
            return UnitManager.Instance.GetDisplayLongString (modelValue);
        }
        public override ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<Unit>> CreatePropertyObservableCollection()
        {
            // The order and contents of the list follow UnitManager's collection exactly, with no
            // filtering here.
            return base.CreatePropertyObservableCollection(UnitManager.Instance.UnitCollection);
        }

    }
}
