using System;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
    /// <summary>
    /// This registered name must match the class name set in the XIB, or the view cannot be created
    /// from it.
    /// </summary>
    [Register ("LicenseView")]
    public class LicenseView : ViewBase
    {
        #region Constructors

        // Called when created from unmanaged code
        public LicenseView (nint handle) : base (handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public LicenseView (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion
    }
}
