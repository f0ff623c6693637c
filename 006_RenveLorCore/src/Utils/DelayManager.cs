/*
 * Debounces actions per key object: each call restarts a millisecond timer, and a background task
 * runs the action once no call has come for the full delay. Cancel sets the stored time to
 * DateTime.MaxValue, which ends the waiting loop without running the action.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace RenveLor.Core.Utils
{
	public class DelayManager
	{
		// 実行管理
		private static Dictionary<object, DelayManager> DelayInvokers = new Dictionary<object, DelayManager>();

		// 遅延実行する処理
		private readonly Action Invoker;

		// 呼び出す処理時間(ms単位)
		private readonly ulong Delay;

		// 入力時間
		private DateTime InputTime = DateTime.MaxValue;

		/// <summary>
		/// 遅延実行
		/// ミリ秒以下は不可
		/// </summary>
		/// <param name="sender">遅延実行対象</param>
		/// <param name="delay">遅延時間(ミリ秒)</param>
		/// <param name="action">実行処理</param>
		public static void Invoke(object sender, ulong delay, Action action)
		{
			// The delay and action are fixed on the first call for a key, and later calls only
			// restart the timer.
			if (!DelayInvokers.ContainsKey(sender))
			{
				DelayInvokers[sender] = new DelayManager( delay, action);
			}
			DelayInvokers[sender].Invoke();
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		/// <param name="sender">インスタンス</param>
		public static void Cancel(object sender)
		{
			if (!DelayInvokers.ContainsKey(sender))
			{
				return;
			}

			DelayInvokers[sender].UpdateTime(DateTime.MaxValue);
		}

		private DelayManager(ulong delay, Action action)
		{
			this.Invoker = action;
			this.Delay = delay;
		}


		private void Invoke()
		{
			if (this.HasDelay == false)
			{
				this.UpdateTime(DateTime.Now);
				Task.Run(() =>
				{
					while (this.HasDelay)
					{
						var inputTime = this.InputTime;
						// The wait is measured from the latest input, so a delay of 300 with
						// inputs at 0 and 200 ms waits 300, then 200, and the action runs once
						// near 500 ms.
						var span = TimeSpan.FromMilliseconds(this.Delay) - (DateTime.Now - inputTime);
						if (span < TimeSpan.Zero)
						{
							this.Invoker();
							lock (this)
							{
								// If input arrived while the action ran, the time stays set and
								// the loop waits again instead of stopping.
								if (this.InputTime == inputTime)
								{
									this.InputTime = DateTime.MaxValue;
								}
							}
						}
						else
						{
							Task.Delay(span).Wait();
						}
					}
				});
			}
			else
			{
				// A loop is already running, so moving the time is enough.
				this.UpdateTime(DateTime.Now);
			}
		}

		private void UpdateTime(DateTime time)
		{
			lock (this)
			{
				this.InputTime = time;
			}
		}

		public bool HasDelay
		{
			get
			{
				return this.InputTime != DateTime.MaxValue;
			}
		}
	}
}
