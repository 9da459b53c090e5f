/*
 * The product's social-network links, opened from the About panel and the activation overlay.
 */
namespace talnenia.Definitions
{
    public static class CGeneralConstants
    {
        public const string _talnenia_FACEBOOK_LINK = "https://www.facebook.com/";
        public const string _talnenia_TWITTER_LINK = "https://twitter.com/";
        public const string _talnenia_GOOGLE_LINK = "https://plus.google.com/";
        public const string _talnenia_YOUTUBE_LINK = "https://www.youtube.com/";
    }
}
