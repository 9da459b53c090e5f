namespace Bootstrap.Properties
{
    /// <summary>
    /// Bootstrap's resources (Resources.resx): the embedded plug-ins and libraries, looked up by name
    /// through ResourceManager, and the entries below that the code reads as properties.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Bootstrap.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static byte[] Dotnet462_Web => (byte[])ResourceManager.GetObject("Dotnet462_Web");
        internal static global::System.Drawing.Bitmap ChromeBrowserImage => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ChromeBrowserImage");
        internal static byte[] Locale_de_de => (byte[])ResourceManager.GetObject("Locale_de_de");
        internal static string Language_de_de => ResourceManager.GetString("Language_de_de");
    }
}
