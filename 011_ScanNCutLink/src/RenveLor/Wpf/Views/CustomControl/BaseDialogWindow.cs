/*
 * A dialog window base that holds a bindable list of common buttons and, while closing, calls
 * ClearAction on each non-null button in that list.
 */
using RenveLor.Core.DisplayObjects;
using System.Collections.Generic;
using System.Windows;

namespace RenveLor.Wpf.Views.CustomControl
{
    public class BaseDialogWindow : Window
    {
        /// <summary>
        /// Registered with a null default, so CommonButtonList stays null until a list is assigned
        /// or bound.
        /// </summary>
        public static readonly DependencyProperty CommonButtonListProperty =
            DependencyProperty.Register("CommonButtonList", typeof(IList<BaseDialogButton>), typeof(BaseDialogWindow), new PropertyMetadata(null));

        public BaseDialogWindow()
        {
        }

        /// <summary>
        /// メッセージダイアログで表示する共通ボタンのリスト
        /// </summary>
        public IList<BaseDialogButton> CommonButtonList
        {
            get { return (IList<BaseDialogButton>)GetValue(CommonButtonListProperty); }
            set { SetValue(CommonButtonListProperty, value); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // A dialog with no button list needs no cleanup.
            if (CommonButtonList == null)
                return;

            // デリゲートへの参照を排除する
            foreach (var btn in CommonButtonList)
            {
                // Null entries in the list are skipped rather than throwing.
                btn?.ClearAction();
            }
        }
    }
}
