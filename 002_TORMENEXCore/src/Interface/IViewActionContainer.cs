/*
 * Holds one settable, parameterless action in its ViewAction property.
 */
namespace TORMENEX.Core.Interface
{
    using System;

    public interface IViewActionContainer
    {
        Action ViewAction { get; set; }
    }
}
