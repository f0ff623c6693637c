/*
 * Stores view-update actions by key and runs one on request unless updates are forbidden. Allowing
 * updates again runs every registered action, whether or not it was requested in the meantime.
 * ViewUpdateTimingRangeManager forbids updates on construction and allows them on disposal, so it
 * fits a using block.
 */
namespace TORMENEX.Core.Utils
{
    using System;
    using System.Collections.Generic;

    public class ViewUpdateTimingManager
    {
        private static ViewUpdateTimingManager instance;

        public static ViewUpdateTimingManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new ViewUpdateTimingManager();

                return instance;
            }
        }

        public void ForbidUpdate()
        {
            this.IsForbidden = true;
        }

        public void AllowUpdate()
        {
            this.IsForbidden = false;

            foreach (var process in this.UpdateViewProcessDic)
            {
                process.Value?.Invoke();
            }
        }

        /// <summary>
        /// This is a single flag, not a count, so the first AllowUpdate, including an inner range's
        /// disposal, lifts the ban.
        /// </summary>
        public bool IsForbidden { get; private set; }

        /// <summary>
        /// Unknown keys and null actions are skipped without error.
        /// </summary>
        public void UpdateViewIfNeeded(object key)
        {
            if (!this.IsForbidden)
            {
                if (this.UpdateViewProcessDic.TryGetValue(key, out var process))
                {
                    process?.Invoke();
                }
            }
        }

        public Dictionary<object, Action> UpdateViewProcessDic = new Dictionary<object, Action>();

        public class ViewUpdateTimingRangeManager : IDisposable
        {
            public ViewUpdateTimingRangeManager()
            {
                ViewUpdateTimingManager.Instance.ForbidUpdate();
            }

            public void Dispose()
            {
                ViewUpdateTimingManager.Instance.AllowUpdate();
            }
        }
    }
}
