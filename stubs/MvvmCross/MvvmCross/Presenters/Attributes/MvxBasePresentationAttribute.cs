// Stands in for MvvmCross (not served here): base of the presentation attributes.
using System;

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
    }
}
