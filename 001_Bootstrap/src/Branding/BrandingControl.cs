/*
 * The installer's brand (the installer's Branding assembly, which the tree lacks; built into
 * Bootstrap). ShortName is the brand the wizard shows its screens for; the e-commerce and product
 * ids are empty until /EIECI= and /EIPI= set them, and Install writes them to the registry.
 */
namespace Branding
{
    public static class BrandingControl
    {
        public static string ShortName = "IOLODEFAULT";
        public static string ECommID = "";
        public static string ProductID = "";
    }
}
