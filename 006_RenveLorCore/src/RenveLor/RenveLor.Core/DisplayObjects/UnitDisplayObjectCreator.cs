/*
 * Names a measurement unit for a property picker by casting the model value to Unit and asking the
 * shared UnitManager instance for its long display string.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using System.Linq;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.DisplayObjects
{
    public class UnitDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var value = this.Cast<Unit>(modelValue);
            return UnitManager.Instance.GetDisplayLongString(value);
        }
    }
}
