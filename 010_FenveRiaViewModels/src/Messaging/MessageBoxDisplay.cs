/*
 * Holds the title and content of a message box to be shown.
 */
namespace FenveRia.ViewModels.Messaging
{
    public class MessageBoxDisplay
    {
        public string Title { get; set; }
        public string Content { get; set; }

        public MessageBoxDisplay(string title, string content)
        {
            Title = title;
            Content = content;
        }
    }
}
