/*
 * Sets up the MvvmCross app at startup by registering service classes in the container, then
 * naming MainViewModel as the first view model shown.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Core.ViewModels;
using Unity;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.IoC;

namespace RenveLor.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Each creatable type whose name ends in "Service" is registered under its interfaces,
            // created on first resolve and then shared.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            RegisterAppStart<MainViewModel>();
        }
    }
}
