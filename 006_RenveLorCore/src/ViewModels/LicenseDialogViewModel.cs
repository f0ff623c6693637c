using System.Collections.Generic;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
	/// <summary>
	/// ライセンス表示ダイアログViewModel
	/// </summary>
	public class LicenseDialogViewModel : BaseDialogViewModel
	{
		/// <summary>
		/// ダイアログサービス
		/// </summary>
		private IBaseDialogService dialogService;

		/// <summary>
		/// ライセンス文言
		/// </summary>
		private string licenseText;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenveLor.Core.ViewModels.LicenseDialogViewModel"/> class.
		/// </summary>
		/// <param name="service">Service.</param>
		public LicenseDialogViewModel(IBaseDialogService service)
		{
			// The license text is read once here, so LicenseText does not reflect later changes.
			this.dialogService = service;
			//ライセンス文言取得
            this.licenseText = CDI.Resolve<IApplicationEnvironmentService>().GetLicenseString();
		}

		/// <summary>
		/// ボタンリスト
		/// </summary>
		/// <value>The common button list.</value>
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				// A new list with a single OK button is built on each read. OK only dismisses the
				// dialog.
				return new List<BaseDialogButton>
				{

					//OKボタン
					new BaseDialogButton(
						Resources.BUTTON_TITLE_OK,
						() =>
						{
							this.dialogService.Dismiss();
						},BaseDialogButton.BaseDialogButtonStyleKind.Positive, true),
				};
			}
		}

		/// <summary>
		/// ダイアログタイトル
		/// </summary>
		/// <value>The dialog title.</value>
		public string DialogTitleLabel
		{
			get
			{
				return Resources.TITLE_LICENSE;
			}
		}

		/// <summary>
		/// ライセンス文言
		/// </summary>
		/// <value>The list of license.</value>
		public string LicenseText
		{
			get
			{
				return this.licenseText;
			}
		}
	}
}
