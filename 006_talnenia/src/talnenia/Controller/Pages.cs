/*
 * Holds fixed GUID-formatted string constants, one per named page, so other code can refer to each
 * page by name.
 */
namespace talnenia.Controller
{
  public class Pages
  {
    public const string AddTime = "c7a7303a-3539-4d25-a78e-15171ce7a02d";
    public const string GetHelp = "edfce2e9-20bb-4184-8078-d66241ff6f6a";
    public const string NeedHelpEnteringKey = "eb5fdefd-1db9-4831-a71b-4f8384442c5c";
    /// <summary>
    /// From here on the values are uppercase, unlike the three above, so a case-sensitive
    /// comparison needs the exact casing.
    /// </summary>
    public const string KeyNotExist = "A070158D-83AB-4551-8B7E-33BA18A4E4BD";
    public const string PrivacyPolicy = "C64398FF-AE0A-4E67-A996-B2D491390098";
    public const string AutorenewHelp = "F6FE5EAF-5884-4DED-9C4D-F6B80816BAF9";
    public const string AutorenewEnroll = "FCC3F018-0AC0-4F3B-B46C-F5E6D804D142";
    public const string EnableAutoRenew = "9B7413B9-6F86-4EE5-BDF6-3DF6E98AA37B";

    /// <summary>
    /// Instances hold no state, since constants are read through the type name.
    /// </summary>
    public Pages() { }
  }
}
