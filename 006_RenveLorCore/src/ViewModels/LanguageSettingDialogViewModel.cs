/*
 * Lets the user choose the application language from a list built from
 * LanguageManager.LanguageList, with the current language preselected. OK applies the choice,
 * records an analytics event, closes the dialog and then asks whether to restart; Cancel only
 * records and closes. The constructor must build the language collection before InitLanguage looks
 * up the current language in it, and builds the footer buttons last.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TORMENEX.Core.DisplayObject;
using TORMENEX.Core.Model;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using MvvmCross.Platform;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
	/// <summary>
	/// 言語設定ダイアログViewModel
	/// </summary>
	public class LanguageSettingDialogViewModel : BaseDialogViewModel
	{
		private IBaseDialogService baseDialogService;

		public override List<BaseDialogButton> CommonButtonList{
			// Each read copies FooterButtonCollection into a new list, so changes to the returned
			// list do not alter the collection.
			get{ return new List<BaseDialogButton>(FooterButtonCollection);}
		}

		public LanguageSettingDialogViewModel(IBaseDialogService baseDialogService)
		{
			this.baseDialogService = baseDialogService;
			this.InitLanguageSettingCollection();
			this.InitLanguage();
			this.InitFooterButtonCollection();
		}

		private void InitLanguageSettingCollection()
		{
			var creator = new LanguageDisplayObjectCreator<string>();
			// Each entry wraps one language string from LanguageList as a display object for the
			// list.
			this.LanguageSettingCollection = creator.CreatePropertyObservableCollection(LanguageManager.LanguageList);
		}


		public ObservableCollection<PropertyDisplayObject<string>> LanguageSettingCollection { get; private set; }

		public ObservableCollection<BaseDialogButton> FooterButtonCollection { get; private set; }

		/// <summary>
		/// フッターボタンコレクションの作成
		/// </summary>
		private void InitFooterButtonCollection()
		{
			this.FooterButtonCollection = new ObservableCollection<BaseDialogButton>
			{
				new BaseDialogButton(Resources.BUTTON_TITLE_OK,
				                     () =>
				                     {
					                     LanguageManager.SetLanguage(SelectedLanguage.ModelValue);
					                     CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Language, GoogleAnalyticsConsts.GAAction_OK, ApplicationSettingManager.Instance.Setting.Language, 1);
					                     this.baseDialogService.Dismiss();
					                     // The restart prompt is shown only after this dialog has
					                     // been dismissed.
					                     this.ShowRestartMessage();
				                     },
				                     BaseDialogButton.BaseDialogButtonStyleKind.Positive, true),
				new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL,
				                     () =>
				                     {
					                     CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Language, GoogleAnalyticsConsts.GAAction_Cancel, "", 1);
					                     this.baseDialogService.Dismiss();
				                     },
				                     BaseDialogButton.BaseDialogButtonStyleKind.Normal, true)
			};

		}

		private void ShowRestartMessage()
		{
			var messageDialogService = CDI.Resolve<IMessageDialogService>();
			var buttons = new List<MessageDialogButton>
			{
				new MessageDialogButton(Resources.BUTTON_TITLE_OK, () =>
				{
					messageDialogService.Dismiss();
					// The restart happens only when ApplicationManager allows closing; otherwise
					// nothing further happens after the message closes.
					if (ApplicationManager.Instance.CanClose())
					{
						Mvx.Resolve<IApplicationService>().Restart();
					}
				}, ButtonStyle.Postive),
				new MessageDialogButton(Resources.BUTTON_TITLE_CANCEL, () =>
				{
					messageDialogService.Dismiss();
				}, ButtonStyle.Normal)
			};
			// An information message with OK and Cancel buttons, where only OK can lead to a
			// restart.
			var data = new MessageData(MessageDialogType.Information, Resources.MESSAGE_TITLE_RESTART_REQUIRED, Resources.MESSAGE_BODY_RESTART_REQUIRED, buttons);
			messageDialogService.Show(data);
		}

		public PropertyDisplayObject<string> SelectedLanguage{ get; set; }

		/// <summary>
		/// Relies on LanguageSettingCollection already being filled, which the constructor ensures
		/// by calling InitLanguageSettingCollection first.
		/// </summary>
		private void InitLanguage()
		{
			// LanguageManager.ActiveLanguageを初期値として表示する
			this.SelectedLanguage = LanguageSettingCollection.GetDisplayObject(LanguageManager.GetCurrentLanguage());
		}
	}
}
