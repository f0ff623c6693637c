/*
 * Registers AuthenticationInformationView with the Objective-C runtime as a ViewBase subclass.
 * Both constructors route through an empty Initialize: one wraps an existing native object, and
 * the other decodes the view from a nib.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.Views
{
    [Register ("AuthenticationInformationView")]
    public class AuthenticationInformationView : Base.ViewBase
    {
        #region Constructors

        public AuthenticationInformationView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public AuthenticationInformationView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion
    }
}
