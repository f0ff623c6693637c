/*
 * Wraps one object in the Data dependency property of a Freezable, so one binding can set that
 * object and other bindings can read it back through Data.
 */
using System.Windows;

namespace TORMENEX.CustomControls
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// WPF calls this to make new instances when it copies a Freezable, so copies stay
        /// BindingProxy objects.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

    }
}
