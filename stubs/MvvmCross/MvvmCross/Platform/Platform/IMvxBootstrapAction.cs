// Stands in for MvvmCross (not served here): a class of the Setup's assembly that Setup runs once.
namespace MvvmCross.Platform.Platform
{
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}
