/*
 * Base for dialogs whose footer shows a list of buttons. Each subclass supplies the list, and one
 * shared command runs whichever button the view passes in by calling that button's own pressed
 * action.
 */
using System.Collections.Generic;

using MvvmCross.Core.ViewModels;

using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// Dialog共通ViewModel抽象クラスです。
    /// </summary>
    public abstract class BaseDialogViewModel : MvxViewModel
    {
        #region Members

        /// <summary>
        /// フッター共通ボタンリストを取得する抽象プロパティです。
        /// </summary>
        public abstract List<BaseDialogButton> CommonButtonList { get; }

        /// <summary>
        /// フッター共通ボタンリストの並び
        /// </summary>
        public enum Buttons
        {
            OK,
            Cancel,
        }

        // フッターボタン選択コマンド
        private PropertyBindableCommand<BaseDialogButton> buttonSelectedCommand;

        #endregion

        #region Command
         
        /// <summary>
        /// フッターボタン選択コマンドを取得します。
        /// </summary>
        public PropertyBindableCommand<BaseDialogButton> ButtonSelectedCommand
        {
            get
            {
                // Created lazily and cached. The parameter must be a non-null button, because its
                // action is invoked directly with no check.
                return this.buttonSelectedCommand ?? (this.buttonSelectedCommand = new PropertyBindableCommand<BaseDialogButton>((button) =>
                    {
                        button.BaseDialogButtonPressedAction();
                    }));
            }
        }

        protected BaseDialogViewModel()
        {
        }

        #endregion
    }
}
