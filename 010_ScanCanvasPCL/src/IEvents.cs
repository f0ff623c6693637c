/*
 * Declares a single DoEvents method that takes nothing and returns nothing.
 */
namespace ScanCanvas
{
    public interface IEvents
    {
        void DoEvents();
    }
}
