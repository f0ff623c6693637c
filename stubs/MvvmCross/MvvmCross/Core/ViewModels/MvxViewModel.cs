// Stands in for MvvmCross (not served here): base of the view models.
namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
    }
}
