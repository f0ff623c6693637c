/*
 * Static holder for a single string constant, ExitTextObserverName; the class has no other members
 * or behaviour.
 */
using AppKit;
using Foundation;
using RenveLor.Core.Enums;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using RenveLor.Mac.Services;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Models;

namespace RenveLor.Mac.Views
{
	public static class ToolBarViewController
	{
		public static readonly string ExitTextObserverName = "name.exit.text.observer";
	}
}
