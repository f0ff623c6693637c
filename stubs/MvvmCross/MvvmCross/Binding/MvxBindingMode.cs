// Stands in for MvvmCross (not served here): the direction a target binding asks for; this stand-in's bindings move values both ways.
namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        /// <summary>
        /// MvvmCross also has Default, OneTime and OneWayToSource, which this stub leaves out.
        /// </summary>
        TwoWay,
        OneWay
    }
}
