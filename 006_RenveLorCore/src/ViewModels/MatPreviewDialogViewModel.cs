/*
 * Backs a preview dialog that has three display flags and an OK and Cancel footer. Each flag
 * raises a change notification only when its value actually changes.
 */
using TORMENEX.Core;
using TORMENEX.Core.Interface;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace RenveLor.Core.ViewModels
{
	public class MatPreviewDialogViewModel : BaseDialogViewModel
	{
		private IBaseDialogService dialogService;

		private List<BaseDialogButton> commonButtonList;
		public override List<BaseDialogButton> CommonButtonList
		{
			get { return this.commonButtonList; }
		}

		private bool ignoreCustomColor;
		public bool IgnoreCustomColor
		{
			get
			{
				return ignoreCustomColor;
			}
			set
			{
				if (ignoreCustomColor != value) {
					ignoreCustomColor = value;
					RaisePropertyChanged(() => IgnoreCustomColor);
				}
			}
		}
		private bool showCutLine;
		public bool ShowCutLine
		{
			get
			{
				return showCutLine;
			}
			set
			{
				if (showCutLine != value) {
					showCutLine = value;
					RaisePropertyChanged(() => ShowCutLine);
				}
			}
		}
		private bool showDrawLine;
		public bool ShowDrawLine
		{
			get
			{
				return showDrawLine;
			}
			set
			{
				if (showDrawLine != value) {
					showDrawLine = value;
					RaisePropertyChanged(() => ShowDrawLine);
				}
			}
		}

		public MatPreviewDialogViewModel(IBaseDialogService service)
		{
			this.dialogService = service;
			// Backing fields are set directly, so the initial true values raise no change
			// notifications.
			this.ignoreCustomColor = true;
			this.showCutLine = true;
			this.showDrawLine = true;
			this.createFooterButtons();
		}
		
		private void createFooterButtons()
		{
			// Both buttons only dismiss the dialog; OK differs only by its Positive style, and
			// neither button reads the flags.
			this.commonButtonList = new List<BaseDialogButton>() {
				new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_OK, () => { this.dialogService.Dismiss();}, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
				new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () => { this.dialogService.Dismiss();})
			};
		}
	}
}
