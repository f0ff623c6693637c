/*
 * Maps a Pages value to an MvvmCross ViewModel navigation. Only Pages.Main navigates, to
 * MainViewModel, and any other value is ignored.
 */
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Wpf.Services
{
    public class NavigationService : MvxNavigatingObject, INavigationService
    {
        public void MoveTo(Pages nextPage)
        {
            if (nextPage == Pages.Main)
            {
                MoveToViewModel<MainViewModel>();
            }
        }

        private bool MoveToViewModel<T>() where T : IMvxViewModel
        {
            return ShowViewModel<T>();
        }
    }
}
