using System.Linq.Expressions;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using TORMENEX.Core.Command;
using Resource = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// View model of update dialog.
	/// </summary>
	public class UpdateDialogViewModel : MvxViewModel
	{
		/// <summary>
		/// Gets or sets a value indicating whether the update monadatey or not
		/// </summary>
		/// <value><c>true</c> if the update monadatey; otherwise, <c>false</c>.</value>
		public bool IsMondateyUpdate { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this need update.
		/// </summary>
		/// <value><c>true</c> if need update; otherwise, <c>false</c>.</value>
		public bool NeedUpdate { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this always check update.
		/// </summary>
		/// <value><c>true</c> if always check update; otherwise, <c>false</c>.</value>
		public bool AlwaysCheckUpdate { get; set; }

		/// <summary>
		/// Gets a value indicating whether this is the latest.
		/// </summary>
		/// <value><c>true</c> if is the latest; otherwise, <c>false</c>.</value>
		public bool IsLatest { get; set; }

		private ILoginService service;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenveLor.Core.ViewModels.UpdateDialogViewModel"/> class.
		/// </summary>
		/// <param name="isMondateyUpdate">If set to <c>true</c> is monadatey update.</param>
		/// <param name="service">Service.</param>
		/// <param name="isLatest">If set to <c>true</c> is latest.</param>
		public UpdateDialogViewModel(bool isMondateyUpdate, ILoginService service, bool isLatest)
		{
			// NeedUpdate starts false and only UpdateCommand sets it true, so closing through
			// CloseCommand leaves it false.
			IsMondateyUpdate = isMondateyUpdate;
			NeedUpdate = false;
		
			this.service = service;
			IsLatest = isLatest;

			// Copied from the application setting at construction. Changing this property alters
			// only this view model in the code here.
			AlwaysCheckUpdate = ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate;
		}

		/// <summary>
		/// Gets the message in dialog.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				// IsLatest is checked first, so it overrides IsMondateyUpdate. A dialog that is
				// both latest and mandatory shows the up-to-date message.
				if (IsLatest)
				{
					return Resource.MESSAGE_BODY_UP_TO_DATE;
				}

				if (IsMondateyUpdate)
				{
					return Resource.MESSAGE_BODY_UPDATE_REQUIRED;
				}
				else
				{
					return Resource.MESSAGE_BODY_UPDATE_EXIST;
				}
			}
		}

		/// <summary>
		/// Gets the message image.
		/// </summary>
		/// <value>The image path.</value>
		public string ImagePath
		{
			get
			{
				// The information icon is used only when up to date. Required and optional updates
				// share the question icon.
				if (IsLatest)
				{
					return CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.Message_Information);
				}
				else
				{
					return CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.Message_Question);
				}
			}
		}

		private PropertyBindableCommand updateCommand;

		/// <summary>
		/// Gets the click command of update button.
		/// </summary>
		/// <value>The update command.</value>
		public PropertyBindableCommand UpdateCommand
		{
			get
			{
				// Created once on first read, then reused.
				updateCommand = updateCommand ?? new PropertyBindableCommand(
															() => {
				// Set before the dialog closes, so it is already true when closing completes.
				NeedUpdate = true;
				service.CloseUpdateDialog();
			});
				return updateCommand;
			}
		}

		private PropertyBindableCommand closeCommand;

		/// <summary>
		/// Gets the click command of close button.
		/// </summary>
		/// <value>The close command.</value>
		public PropertyBindableCommand CloseCommand
		{
			get
			{
				closeCommand = closeCommand ?? new PropertyBindableCommand(
															() => {
				service.CloseUpdateDialog();
			});
				return closeCommand;
			}
		}

		private PropertyBindableCommand showDetailsCommand;

		/// <summary>
		/// Gets the click command of show detail button.
		/// </summary>
		/// <value>The show details command.</value>
		public PropertyBindableCommand ShowDetailsCommand
		{
			get
			{
				showDetailsCommand = showDetailsCommand ?? new PropertyBindableCommand(
															() => {
					// The analytics event is sent before the release notes are opened.
					var ga = CDI.Resolve<IGoogleAnalyticsService>();
					ga.TrackEvent(
						GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate,
						GoogleAnalyticsConsts.GAAction_CheckDetail,
						"",
						1);
					var helper = CDI.Resolve<IApplicationEnvironmentService>();
					helper.ShowURL(URLUtil.GetReleaseNoteURL());
				});
				return showDetailsCommand;
			}
		}
	}		
}
