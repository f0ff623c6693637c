namespace TORMENEX.Core.DisplayObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Builds the display objects of a list of model values; subclasses give the names and images.
    /// </summary>
    public class PropertyDisplayObjectCreator<T>
    {
        protected virtual string GetDisplayName(T modelValue)
        {
            // Throws NullReferenceException for a null reference-type value.
            return modelValue.ToString();
        }

        protected virtual string GetImagePath(T modelValue)
        {
            return null;
        }

        protected virtual string GetDisplayDescription(T modelValue)
        {
            return null;
        }

        protected TValue Cast<TValue>(T modelValue)
        {
            // Going through object allows unboxing to another type, such as an enum to its
            // underlying integer type. Any other mismatched type throws InvalidCastException.
            return (TValue)(object)modelValue;
        }

        /// <summary>
        /// One display object for each value of the enum T.
        /// </summary>
        public virtual ObservableCollection<PropertyDisplayObject<T>> CreatePropertyObservableCollection()
        {
            // Enum.GetValues throws ArgumentException when T isn't an enum. Distinct keeps one
            // entry for members that share a value.
            return this.CreatePropertyObservableCollection(Enum.GetValues(typeof(T)).Cast<T>().Distinct());
        }

        public ObservableCollection<PropertyDisplayObject<T>> CreatePropertyObservableCollection(IEnumerable<T> modelValues)
        {
            // The collection constructor enumerates once, so each Get* override runs once per
            // value here.
            return new ObservableCollection<PropertyDisplayObject<T>>(
                modelValues.Select(value => new PropertyDisplayObject<T>(value, this.GetDisplayName(value), this.GetImagePath(value)) { DisplayDescription = this.GetDisplayDescription(value) }));
        }
    }
}
