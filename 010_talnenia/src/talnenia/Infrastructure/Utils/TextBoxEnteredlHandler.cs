/*
 * A process-wide static event passes a text length from any caller to every subscriber.
 */
namespace talnenia.Infrastructure.Utils
{
    internal static class TextBoxEnteredEvents
    {
        public static event TextBoxEnteredlHandler TextBoxEntered;

        public static void FireTextEnteredEvent(int textLength)
        {
            // Does nothing when no handler is subscribed; handlers run synchronously on the
            // caller's thread.
            TextBoxEntered?.Invoke(textLength);
        }
    }

    public delegate void TextBoxEnteredlHandler(int textLength);
}
