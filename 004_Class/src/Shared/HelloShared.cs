/*
 * Returns the fixed string HelloShared from its one method.
 */
namespace CYROVIA.Shared
{
    public class HelloShared
    {
        public string Get()
        {
            return "HelloShared";
        }
    }
}
