/*
 * Pairs a title with a message text; both come from the constructor and stay mutable.
 */
namespace TORMENEX.Core.Model
{
    public class TitleAndMessage
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public TitleAndMessage(string title, string message)
        {
            this.Title = title;
            this.Message = message;
        }
    }
}
