/*
 * Base for UI operation implementers: assigning Manager internally runs the virtual Init, which
 * stores the manager that the getter returns.
 */
namespace ScanCanvas.UIOperationImplementer
{
    public class UIOperationImplementerBase
    {
        /// <summary>
        /// IManager
        /// </summary>
        private IManager mManager;
        public IManager Manager
        {
            internal set => Init(value);
            get => mManager;
        }

        protected virtual void Init(IManager manager)
        {
            mManager = manager;
        }
    }
}
