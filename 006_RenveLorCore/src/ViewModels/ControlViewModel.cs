/*
 * Hosts the docked tool panel as a row of tabs, one per control mode, and swaps the displayed
 * child view model whenever the selected tab index changes. The constructor builds five child view
 * models over the same CanvasViewModel, fills the tab collection from the object list service and
 * registers UpdateFloatableViews for DockFloatMessage. FloatCommand opens a float window for the
 * current panel and reports it as floated. UpdateFloatableViews enables or disables the matching
 * tab, picks the next tab to show and calls FloatWindow or DockWindow when the count of open tabs
 * reaches zero or one. It also logs a Google Analytics event. A change of the activated rhinestone
 * setting runs the same one-open-tab check.
 */
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross.Platform;
using RenveLor.Resources.Controls;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class ControlViewModel : FloatableViewModel
    {
        /// <summary>
        /// プロパティ画面のビューモデル
        /// </summary>
        public PropertyViewModel PropertyViewModelInstance { get; private set; }

        /// <summary>
        /// 編集画面のビューモデル
        /// </summary>
        public EditViewModel EditViewModelInstance { get; private set; }

        /// <summary>
        /// レイヤー画面のビューモデル
        /// </summary>
        public LayerViewModel LayerViewModelInstance { get; private set; }

        /// <summary>
        /// 編集エリア画面のビューモデル
        /// </summary>
        public EditAreaViewModel EditAreaViewModelInstance { get; private set; }

        /// <summary>
        /// ラインストーン画面のビューモデル
        /// </summary>
        public RhinestoneViewModel RhinestoneViewModelInstance { get; private set; }

        /// <summary>
        /// プロパティ画面のビューモデル
        /// </summary>
        private PropertyViewModelBase propertyViewModelBaseInstance;

        /// <summary>
        /// ドック表示されているタブ
        /// </summary>
        private List<ControlModeTypes> dockedControlViewList;

        /// <summary>
        /// ツール機能選択リスト（タブとして表示）
        /// </summary>
        public ObservableCollection<ControlModeDisplayObject> ControlModeCollection { get; set; }

        /// <summary>
        /// サービスインターフェイス
        /// </summary>
        private IObjectListService objectListService;
        /// <summary>
        /// Also passed to the base constructor; here FloatCommand uses it to open float windows.
        /// </summary>
        private IDockFloatWindowService windowService;
        /// <summary>
        /// Resolved through CDI, unlike the other services, which come from Mvx.
        /// </summary>
        private IGoogleAnalyticsService gaService;

        /// <summary>
        /// Messenger
        /// </summary>
        protected IMvxMessenger messenger;

        /// <summary>
        /// メッセージ受信用
        /// </summary>
        private MvxMessageReceiver<DockFloatMessage> messageReceiver;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ControlViewModel(IDockFloatWindowService service, CanvasViewModel canvasViewModel, PropertyViewModelBase propertyViewModelBase)
            :base(service)
        {
            propertyViewModelBaseInstance = propertyViewModelBase;

            // All five children share the one canvasViewModel; only the property panel also
            // receives propertyViewModelBase.
            PropertyViewModelInstance = new PropertyViewModel(canvasViewModel, propertyViewModelBaseInstance);
            EditViewModelInstance = new EditViewModel(canvasViewModel);
            LayerViewModelInstance = new LayerViewModel(canvasViewModel);
            EditAreaViewModelInstance = new EditAreaViewModel(canvasViewModel);
            RhinestoneViewModelInstance = new RhinestoneViewModel(canvasViewModel);

            //ツール機能リスト初期化
            objectListService = Mvx.Resolve<IObjectListService>();
            ControlModeCollection = new ObservableCollection<ControlModeDisplayObject>();
            // Both lists are filled in the order GetControlList returns, so position i in
            // ControlModeCollection is the i-th mode of that list.
            var controllList = objectListService.GetControlList();
            dockedControlViewList = new List<ControlModeTypes>();
            foreach (var item in controllList)
            {
                dockedControlViewList.Add(item);

                ControlModeCollection.Add(objectListService.GetControlDisplayObject(item));
            }
            // Selects the first tab and, through the setter, sets CurrentControlModeViewModel.
            // GetControlList must return at least one mode, or indexing position 0 of the
            // collection throws.
            SelectedControlModeIndex = 0;

            ApplicationSettingManager.Instance.Setting.ActivatedRhinestoneChanged += Setting_ActivatedStateChanged;

            //メッセージリスナーを登録する
            messenger = Mvx.Resolve<IMvxMessenger>();
            // Incoming DockFloatMessages are routed to UpdateFloatableViews.
            messageReceiver = new MvxMessageReceiver<DockFloatMessage>(this.UpdateFloatableViews);

            //汎用ウィンドウ機能を保持する
            windowService = service;
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        private void Setting_ActivatedStateChanged()
        {
            // Counts tabs that are both enabled (not floated) and activated. Only when exactly one
            // remains is it selected and the tab UI restored; with two or more, the selection is
            // left alone.
            int num = ControlModeCollection.Count(y => y.IsItemEnabled && y.IsActivated);
            if (num == 1)
            {
                SelectedControlModeIndex = ControlModeCollection.IndexOf(ControlModeCollection.First(y => y.IsItemEnabled && y.IsActivated));
                DockWindow();
            }
        }

        /// <summary>
        /// 選択中の機能リストのインデックス
        /// </summary>
        private int selectedControlModeIndex;

        /// <summary>
        /// 表示ビューモデル
        /// </summary>
        private MvxViewModel currentControlModeViewModel;

        /// <summary>
        /// <see cref="selectedControlModeIndex"/>を取得、設定します。
        /// </summary>
        public int SelectedControlModeIndex
        {
            get { return selectedControlModeIndex; }
            set
            {
                // The field is written before the update, because
                // updateCurrentControlModeViewModel reads the new index through
                // SelectedControlModeItem.
                selectedControlModeIndex = value;

                //表示ビューモデル更新
                updateCurrentControlModeViewModel();

                RaisePropertyChanged(() => SelectedControlModeIndex);
            }
        }

        /// <summary>
        /// 表示ビューモデル更新
        /// </summary>
        private void updateCurrentControlModeViewModel()
        {
            // Index -1 means no tab, so CurrentControlModeViewModel keeps its previous value.
            if (SelectedControlModeItem == null) return;

            // There is no default case; a type not listed leaves the current view model unchanged.
            switch (SelectedControlModeItem.Type)
            {
                case ControlModeTypes.Property:
                    CurrentControlModeViewModel = PropertyViewModelInstance;
                    break;

                case ControlModeTypes.Edit:
                    CurrentControlModeViewModel = EditViewModelInstance;
                    break;
                case ControlModeTypes.Layer:
                    CurrentControlModeViewModel = LayerViewModelInstance;
                    break;
                case ControlModeTypes.EditArea:
                    CurrentControlModeViewModel = EditAreaViewModelInstance;
                    break;
                case ControlModeTypes.Rhinestone:
                    CurrentControlModeViewModel = RhinestoneViewModelInstance;
                    break;
            }
        }

        /// <summary>
        /// 表示ビューモデルを取得、設定します。
        /// </summary>
        public MvxViewModel CurrentControlModeViewModel
        {
            get { return currentControlModeViewModel; }
            set 
            { 
                currentControlModeViewModel = value;
                RaisePropertyChanged(() => CurrentControlModeViewModel);
            }
        }

        /// <summary>
        /// 現在選択されているコントロールモードのデータを取得する
        /// </summary>
        public ControlModeDisplayObject SelectedControlModeItem
        {
            get
            {
                // Only -1 is treated as empty; any other index outside the collection throws from
                // the indexer.
                if (selectedControlModeIndex == -1) return null;
                return ControlModeCollection[selectedControlModeIndex];
            }
        }

        /// <summary>
        /// フロートコマンドを取得する
        /// </summary>
        private PropertyBindableCommand floatCommand;
        public PropertyBindableCommand FloatCommand
        {
            get
            {
                return floatCommand ?? (
                    floatCommand = new PropertyBindableCommand(
                        () =>
                        {
                            // Opens the float window at the panel's current height and width, then
                            // reports the selected tab's type as floated. SelectedControlModeItem
                            // must not be null here, so a tab has to be selected.
                            windowService.ShowFloatWindow(CurrentControlModeViewModel, ActualHeight, ActualWidth);
                            messenger.Publish(new DockFloatMessage(this, SelectedControlModeItem.Type, true));
                        }
                    )
                );
            }
        }

        
        /// <summary>
        /// ドック移動時処理
        /// </summary>
        private void UpdateFloatableViews(DockFloatMessage obj)
        {
            if (obj == null)return ;

            // Tabs are matched by mode type, and the first match wins; a message for a type with
            // no tab is ignored.
            var targetVm = ControlModeCollection.FirstOrDefault(x => x.Type == obj.ViewType);
            if (targetVm == null) return;

            // A floated tab is disabled in the docked row, and a docked one is enabled again.
            targetVm.IsItemEnabled = !obj.IsFloated;
            
            //表示されているタブの数を数え、その数が0の時にContornViewを見えなくさせる
            int openedTabCount = ControlModeCollection.Count(y => y.IsItemEnabled && y.IsActivated);
            // The count is taken after the toggle. Example: with tabs A and B open, floating B
            // leaves 1, so this branch is skipped; floating A afterwards leaves 0.
            if (openedTabCount == 0)
            {
                //表示タブの更新
                SelectedControlModeIndex = -1;

                //フロートするボタンを見れなくさせる
                FloatWindow();

                gaService.TrackEvent(obj.ViewType.GetSelectedControlCategory(), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Float, 1);

                return;
            }
            
            if (obj.IsFloated == true)
            {
                //設定タブをフロートにしたとき、閉じた際に表示する機能中央初期にもどす
                int nextIndex = getNextDockedControlModeIndex(ControlModeCollection.IndexOf(targetVm));
                SelectedControlModeIndex = nextIndex;

                gaService.TrackEvent(obj.ViewType.GetSelectedControlCategory(), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Float, 1);

                return;
            }

            // Reached only for docking; a count of 1 means the tab just docked is the only open
            // one, so the tab UI comes back.
            if (openedTabCount == 1)
            {
                //開いているタブが一つの時はタブコントロールUIを復活させる
                DockWindow();
            }

            //次回表示する機能設定
            this.SelectedControlModeIndex = ControlModeCollection.IndexOf(targetVm);

            gaService.TrackEvent(obj.ViewType.GetSelectedControlCategory(), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Dock, 1);
        }

        /// <summary>
        /// 次回表示するインデックスを取得する
        /// </summary>
        private int getNextDockedControlModeIndex(int index)
        {
            // Searches strictly after index for an enabled, activated tab, then wraps to the first
            // such tab from the start; returns -1 when none is open.
            var disp = ControlModeCollection.FirstOrDefault(y => y.IsItemEnabled && ControlModeCollection.IndexOf(y) > index && y.IsActivated);

            if (disp == null)
            {
                var displayObject = ControlModeCollection.FirstOrDefault(y => y.IsItemEnabled && y.IsActivated);

                if (displayObject != null)
                    return ControlModeCollection.IndexOf(displayObject);
                else
                    return -1;
            }
            return ControlModeCollection.IndexOf(disp);
        }
    }
}
