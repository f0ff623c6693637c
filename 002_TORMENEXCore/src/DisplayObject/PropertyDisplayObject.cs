namespace TORMENEX.Core.DisplayObject
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A model value with the name and image shown for it in a list.
    /// </summary>
    public class PropertyDisplayObject<T>
    {
        public PropertyDisplayObject(T modelValue, string displayName, string imagePath)
        {
            this.ModelValue = modelValue;
            this.DisplayName = displayName;
            this.ImagePath = imagePath;
        }

        public T ModelValue { get; private set; }

        public string DisplayName { get; private set; }

        public string ImagePath { get; private set; }

        /// <summary>
        /// Settable after construction and not part of equality.
        /// </summary>
        public string DisplayDescription { get; set; }

        // the same model value is the same item, whichever collection holds it (the view models build their collections anew)
        public override bool Equals(object obj)
        {
            // Only ModelValue counts. Name, image and description are ignored.
            return obj is PropertyDisplayObject<T> other && EqualityComparer<T>.Default.Equals(this.ModelValue, other.ModelValue);
        }

        public override int GetHashCode()
        {
            // Matches Equals. A null ModelValue hashes to 0.
            return EqualityComparer<T>.Default.GetHashCode(this.ModelValue);
        }

        public static PropertyDisplayObject<T> SearchObjectFromCollection(ObservableCollection<PropertyDisplayObject<T>> collection, T modelValue)
        {
            // The first item with an equal value, or null when none matches.
            return collection.FirstOrDefault(item => EqualityComparer<T>.Default.Equals(item.ModelValue, modelValue));
        }
    }
}
