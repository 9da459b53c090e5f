//------------------------------------------------------------------------------
// The suite's strings (Resources.resx). Each property reads its own key in the current culture.
//------------------------------------------------------------------------------
namespace talnenia.Resources.Resources
{
    using System.Globalization;
    using System.Resources;

    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("talnenia.Resources.Resources.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        private static string Get(string key) => ResourceManager.GetString(key, Culture);
    }
}
