/*
 * Runs Action delegates through either Invoke or BeginInvoke.
 */
using System;

namespace ScanCanvas
{
	public interface IUIContext
	{
		void Invoke(Action action);
		void BeginInvoke(Action action);
	}
}
