/*
 * Backs an indicator dialog that shows a message, optionally with a rotating animation. Once the
 * dialog content has rendered, it runs an optional action and then dismisses itself through the
 * given indicator service.
 */
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.Model;
using System;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class IndicatorDialogViewModel : MvxViewModel
	{
		private string message;

		Action action;

        IIndicatorDialogService indicatorService;

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				// PropertyChanged is raised only when the value actually changes; the constructor
				// sets the field directly, so no notification is raised there.
				if (this.message != value)
				{
					this.message = value;
					this.RaisePropertyChanged(() => Message);
				}
			}
		}

		public bool ShouldShowRotateAnimation { get; set; }

        public IndicatorDialogViewModel(string message, bool shouldShowRotateAnimation = true, Action action = null, IIndicatorDialogService indicatorService = null)
        {
            this.message = message;
			this.ShouldShowRotateAnimation = shouldShowRotateAnimation;
            this.action = action;
            this.indicatorService = indicatorService;
		}

		private PropertyBindableCommand contentRenderedCommand;
		/// <summary>
		/// 画面のレンダリング完了時処理
		/// </summary>
		/// <value>The content rendered command.</value>
		public PropertyBindableCommand ContentRenderedCommand
		{
			get
			{
                // The action runs before Dismiss, so Dismiss is requested only after the action
                // returns; either one may be null and is then skipped.
                return this.contentRenderedCommand ??
					   (this.contentRenderedCommand = new PropertyBindableCommand(
						   () =>
                           {
                               //アクションがあれば実行する
                               this.action?.Invoke();

					           //Indicatorを消す
					           this.indicatorService?.Dismiss();
						   }));

			}
		}
	}
}
