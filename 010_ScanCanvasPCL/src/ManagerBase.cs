namespace ScanCanvas
{
    /// <summary>
    /// Managerが所有する各マネージャの基底（Manager.SetMeでOwnerを設定してInitを呼ぶ）
    /// </summary>
    public abstract class ManagerBase : IManagerBase
    {
        public IManager Owner { get; set; }

        /// <summary>
        /// 持ち主の並び順（コンストラクタ内では Owner 未設定のため、作成中の Manager の並び順）
        /// </summary>
        public CollectionOrder ItemOrder
        {
            get { return (Owner ?? Manager.LastManager).Order; }
        }

        public virtual void Init()
        {
        }
    }
}
