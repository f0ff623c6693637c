/*
 * Registers ShapeStretchView, a ViewBase subclass with no behavior of its own: both native
 * constructors call an empty Initialize.
 */
using System;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
    [Register("ShapeStretchView")]
    public class ShapeStretchView : ViewBase
    {
        public ShapeStretchView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        [Export ("initWithCoder:")]
        public ShapeStretchView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }


        void Initialize ()
        {
        }
    }
}
