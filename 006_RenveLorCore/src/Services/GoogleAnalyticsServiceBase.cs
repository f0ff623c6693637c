/*
 * Gates analytics calls before handing them to the abstract Inner methods that subclasses
 * implement. Views are dropped, exceptions always pass straight through, and events pass unchanged
 * only when their category is in the GACategories_ScanNCutLink set.
 */
using System;
using System.Linq;

namespace RenveLor.Core.Services
{
	public abstract class GoogleAnalyticsServiceBase : IGoogleAnalyticsService
	{
		public void TrackView (string view)
		{
			// STICKER網羅対応で使用しないと判断したため、TrackViewは送信しない
		}

		public void TrackEvent (string category, string action, string label, int value = 1)
		{
			if (GoogleAnalyticsConsts.GACategories_ScanNCutLink.Contains(category))
			{
				InnerTrackEvent(category, action, label, value);
			}
			else
			{
				// 特定のアクションのみ送信
				if (action == GoogleAnalyticsConsts.GAAction_Error)
				{
					// Any other category is sent only for the error action, under the common
					// category, so the caller's category is not reported.
					InnerTrackEvent (GoogleAnalyticsConsts.GACategory_Common, action, label, value);
				}
			}
		}

		public void TrackException (string description, bool isFatal = false)
		{
			this.InnerTrackException (description, isFatal);
		}

		#region Abstract Class
		public abstract void InnerTrackView (string view);

		public abstract void InnerTrackEvent (string category, string action, string label, int value = 1);

		public abstract void InnerTrackException (string description, bool isFatal = false);
		#endregion
	}
}
