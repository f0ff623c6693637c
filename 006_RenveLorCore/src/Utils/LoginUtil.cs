/*
 * Handles the login screen's actions: checking that credentials were entered and opening external
 * pages or the proxy dialog. Each action records an analytics event in the login category. The
 * analytics service and the other services are resolved from CDI again on every call.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;

namespace RenveLor.Core.Utils
{
	public class LoginUtil
	{
		/// <summary>
		/// 入力チェック
		/// </summary>
		/// <returns>true/false true:成功 false:失敗</returns>
		public static bool CheckInput(string id, string password)
		{
			// The sign-in event is tracked before validation, so every attempt is counted,
			// including attempts that then fail.
			IGoogleAnalyticsService googleAnalyticsService = CDI.Resolve<IGoogleAnalyticsService>();
			googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Signin, "", 1 );

			// Null and empty strings both fail, while whitespace-only input passes. On failure, an
			// error event with E00001 as its label is recorded and the matching error dialog is
			// shown before returning false.
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(password))
			{
				googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00001.ToString(), 1 );
				CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E00001);
				return false;
			}
			return true;
		}

		/// <summary>
		/// ID照会URL表示
		/// </summary>
		public static void ShowForgotId()
		{
			// The page is opened first and the event is tracked afterwards; the other page-opening
			// methods below keep the same order.
			CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetCanvasForgotIdURL());
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_ForgetID, "", 1 );
		}

		/// <summary>
		/// パスワード再設定表示
		/// </summary>
		public static void ShowForgotPassword()
		{
			CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetCanvasForgotPasswordURL());
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_ForgetPassword, "", 1 );
		}

		/// <summary>
		/// 新規ユーザー登録表示
		/// </summary>
		public static void ShowCreateAccount()
		{
			CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetCanvasNewAccountURL());
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_NewAccount, "", 1 );
		}

		/// <summary>
		/// 利用規約表示
		/// </summary>
		public static void ShowTermsOfService()
		{
			CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetTermsConditionsURL());
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_TOS, "", 1 );
		}
		
		/// <summary>
		/// Canvas on WEB 表示
		/// </summary>
		public static void ShowCanvasOnWeb()
		{
			CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetCanvasTopURL());
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_SNCOnline, "", 1 );
		}

		/// <summary>
		/// プロキシ設定画面表示
		/// </summary>
		public static void ShowProxyDialog()
		{
			// Unlike the page-opening methods, the event here is tracked before the dialog is
			// shown.
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_ProxySetting, "", 1 );
			CDI.Resolve<IProxyDialogService>().ShowProxyDialog();
		}
	}
}
