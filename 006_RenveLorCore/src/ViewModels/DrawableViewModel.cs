/*
 * Base for view models that own one or more canvas Manager objects. The View sets CreateManager
 * and fires ViewLoadedCommand once it is loaded. That command runs only once per instance and
 * calls, in order: OnViewLoaded, CreateManager, the overridable hooks SetMessageReceiver,
 * RegisterTool and SetToolModeCursor, and finally OnManagerInitialized. AddNewManager builds a
 * Manager, MatManager or ImageTraceManager according to ManagerType, appends it to managerList,
 * resets the shared pen defaults and calls InitializeArrangeImpl. Dispose disposes every non-null
 * manager in the list.
 */
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ScanCanvas;
using ScanCanvas.Figure;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Misc;
using System;
using System.Collections.Generic;
using RenveLor.Resources.Controls;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public abstract class DrawableViewModel : MvxViewModel, IDisposable
    {
        /// <summary>
        /// Managerのリスト
        /// </summary>
        protected List<Manager> managerList;
        /// <summary>
        /// Managerのリストを取得します。
        /// </summary>
        public List<Manager> ManagerList
        {
            get { return managerList; }
        }

        /// <summary>
        /// Default stroke thickness written to the shared free-form pen in AddNewManager; the text
        /// constant below plays the same role for the text pen.
        /// </summary>
        public const int DEFAULT_LINE_THICKNESS = 35;
        public const int DEFAULT_TEXT_THICKNESS = 35;

        protected IMvxMessenger messenger;

        /// <summary>
        /// Passed to each new manager as its Undo stack limit.
        /// </summary>
        private int historyMaxCount;
        
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="historyMaxCount">Undoスタックの最大数</param>
        public DrawableViewModel(int historyMaxCount)
        {
            messenger = Mvx.Resolve<IMvxMessenger>();
            managerList = new List<Manager>();
            this.historyMaxCount = historyMaxCount;
        }

        /// <summary>
        /// Viewの初期化が終わった際に行う処理を取得、設定します。
        /// </summary>
        public event Action OnViewLoaded;

        public event Action OnManagerInitialized;

        /// <summary>
        /// Viewの初期化が終わった際に管理者を作成する処理(Viewが設定する)を取得、設定します。
        /// </summary>
        public Func<Manager> CreateManager { get; set; }
        
        private PropertyBindableCommand viewLoadedCommand;
        /// <summary>
        /// Viewの初期化が終わった際に行う処理を取得、設定します。
        /// </summary>
        public PropertyBindableCommand ViewLoadedCommand
        {
            get
            {
                return viewLoadedCommand ?? (
                    viewLoadedCommand = new PropertyBindableCommand(
                        () =>
                        {
                            // Any execution after the first returns at once, so managers,
                            // receivers and tools are set up only once per instance.
                            if (viewLoaded) return;
                            viewLoaded = true;

                            if (OnViewLoaded != null) OnViewLoaded();
                            // The Manager returned by the delegate is discarded here; it is not
                            // added to managerList by this line.
                            CreateManager?.Invoke();

                            this.SetMessageReceiver();

                            this.RegisterTool();

                            //ツール登録時にモードが変わらないため、カーソルの状態を更新させる。
                            this.SetToolModeCursor();

                            // Raised last, so handlers run after the receivers, tools and cursor
                            // state are in place.
                            if (OnManagerInitialized != null) OnManagerInitialized();
                        }
                    )
                );
            }
        }

        /// <summary>
        /// 表示領域の最初期化が終わっているか
        /// </summary>
        private bool viewLoaded = false;

        /// <summary>
        /// Messengerていr
        /// </summary>
        protected virtual void SetMessageReceiver()
        {
        }
        
        /// <summary>
        /// インスタンスを実装したツールを登録する
        /// </summary>
        protected virtual void RegisterTool()
        {
        }

        /// <summary>
        /// カーソルの状態を更新させる
        /// </summary>
        protected virtual void SetToolModeCursor()
        {
            
        }
       
        /// <summary>
        /// 選択中である図形が存在するか
        /// </summary>
        /// <returns></returns>
        public virtual bool ExistSelectedObject()
        {
            // Default for view models with no selection; subclasses override it.
            return false;
        }

        /// <summary>
        /// 管理者の生成方法
        /// </summary>
        public enum ManagerType
        {
            /// <summary>
            /// 通常のキャンバス
            /// </summary>
            Canvas,

            /// <summary>
            /// マットキャンバス
            /// </summary>
            Mat,

            /// <summary>
            /// トレース対象用キャンバス
            /// </summary>
            ImageTrace,
            /// <summary>
            /// These are aliases with the same underlying values: ImageTraceCanvas and Image equal
            /// ImageTrace, and Main and ScaleOnly equal Canvas. AddNewManager cannot tell them
            /// apart, so ScaleOnly takes the Canvas branch.
            /// </summary>
            ImageTraceCanvas = ImageTrace,
            Main = Canvas, ScaleOnly = Canvas, Image = ImageTrace,
        }

        /// <summary>
        /// 管理者を新規作成する
        /// </summary>
        /// <param name="canvasCreator">キャンバス作成者のインターフェース</param>
        /// <param name="diService">依存性の注入のサービス</param>
        /// <param name="viewMargin">表示マージン</param>
        /// <param name="managerType">管理者の種類</param>
        /// <param name="scaleBase">スケールのキャンバススケールに対する割合</param>
        /// <returns>新規作成した管理者</returns>
        public Manager AddNewManager(ICanvasCreator canvasCreator, IDependencyInjectionService diService, UnitVec2 viewMargin, ManagerType managerType = ManagerType.Canvas, double? scaleBase = null)
        {
            Manager resultManager;

            if (managerType == ManagerType.Canvas)
            {
                // Without scaleBase, the constructor overload without a scale argument is used.
                if (!scaleBase.HasValue)
                {
                    resultManager = new Manager(CollectionOrder.Stack, canvasCreator, diService, viewMargin, historyMaxCount);
                }
                else
                {
                    resultManager = new Manager(CollectionOrder.Stack, canvasCreator, diService, viewMargin, historyMaxCount, scaleBase.Value);
                }
            }
            else
            {
                // Any value other than Canvas and Mat, including the ImageTrace aliases, builds an
                // ImageTraceManager.
                if (managerType == ManagerType.Mat)
                {
                    // The Mat manager ignores viewMargin and always uses a fixed margin of 6 by 12
                    // millimetres.
                    resultManager = new MatManager(CollectionOrder.Stack, canvasCreator, diService, new UnitVec2(6, 12, Unit.Milli), historyMaxCount);
                }
                else
                {
                    resultManager = new ImageTraceManager(CollectionOrder.Stack, canvasCreator, diService, viewMargin, historyMaxCount);
                }
            }
            managerList.Add(resultManager);

            // These pen settings live on process-wide singletons, so each call resets the fill,
            // stroke and thickness defaults for everything that reads them, not only for the new
            // manager.
            FreeFormCommonSetting.Instance.Pen.FillColor = ColorTranslator.FromHtml(Colors.DefaultShapeFillColor).ToArgb();
            FreeFormCommonSetting.Instance.Pen.StrokeColor = ColorTranslator.FromHtml(Colors.DefaultShapeLineColor).ToArgb();
            FreeFormCommonSetting.Instance.Pen.StrokeThickness = DEFAULT_LINE_THICKNESS;
            FreeFormCommonSetting.Instance.Pen.PierceSize = 52;

            TextCommonSetting.Instance.Pen.FillColor = ColorTranslator.FromHtml(Colors.DefaultTextFillColor).ToArgb();
            TextCommonSetting.Instance.Pen.StrokeColor = ColorTranslator.FromHtml(Colors.DefaultTextLineColor).ToArgb();
            TextCommonSetting.Instance.Pen.StrokeThickness = DEFAULT_TEXT_THICKNESS;

            // Runs after the manager is in managerList and the pens are reset, so overrides can
            // see both.
            InitializeArrangeImpl();
            return resultManager;
        }
        
        /// <summary>
        /// 初期化用メソッド
        /// </summary>
        protected virtual void InitializeArrangeImpl()
        {
            //必要に応じて作成
        }

        #region IDisposable

        public virtual void Dispose()
        {
            foreach (var manager in managerList)
            {
                // Null entries are skipped; the list itself is not cleared.
                if (manager != null) manager.Dispose();
            }
        }

        /// <summary>
        /// Public delegate fields that stay null until assigned; no code in this class invokes
        /// them.
        /// </summary>
        public System.Func<bool> CanActivateMenuGroup;
        public System.Func<bool> CanActivateMenuAttach;

        public System.Func<bool> CanExecuteGroup;
        public System.Func<bool> CanExecuteAttach;
        #endregion
    }
}
