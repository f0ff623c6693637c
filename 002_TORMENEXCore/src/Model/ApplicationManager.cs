/*
 * Holds one lazily created shared instance whose public multicast delegate lets several parts of
 * the program register checks, and CanClose asks each of them whether closing may proceed.
 */
namespace TORMENEX.Core.Model
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Necessary here.")]
    public class ApplicationManager
    {
        /// <summary>
        /// This is a public field so callers can combine handlers with +=; a handler returns false
        /// to veto closing.
        /// </summary>
        public Func<bool> CanCloseFunction;

        private static ApplicationManager instance;

        public static ApplicationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ApplicationManager();
                }

                return instance;
            }
        }

        public bool CanClose()
        {
            if (this.CanCloseFunction != null)
            {
                var funcList = this.CanCloseFunction.GetInvocationList();

                // Handlers run in subscription order and the loop stops at the first false, so
                // later handlers aren't called; with no handlers the result is true.
                foreach (Func<bool> can in funcList)
                {
                    if (!can())
                        return false;
                }
            }

            return true;
        }
    }
}
