// Plain stand-in for Xamarin.Mac's Foundation attributes (macOS only): names of Objective-C classes,
// selectors, outlets and actions that the nib loading of the host stand-in reads.
using System;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute()
        {
        }

        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, bool isWrapper)
        {
            Name = name;
            IsWrapper = isWrapper;
        }

        public string Name { get; set; }

        public bool IsWrapper { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        /// <summary>
        /// Only the selector is kept here; Xamarin.Mac's ExportAttribute also has a constructor
        /// taking an ArgumentSemantic, which this stub lacks.
        /// </summary>
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : ExportAttribute
    {
        public OutletAttribute()
        {
        }

        public OutletAttribute(string name) : base(name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : ExportAttribute
    {
        public ActionAttribute()
        {
        }

        public ActionAttribute(string selector) : base(selector)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }

        public bool Conditional { get; set; }
    }
}
