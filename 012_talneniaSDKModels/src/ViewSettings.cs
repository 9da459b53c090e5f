/*
 * Process-wide view flags kept in static fields, so all code shares one copy; both start false.
 */
namespace talnenia.SDKModels
{
  public static class ViewSettings
  {
    public static bool ItemsModified;
    public static bool ShowKeepOnButton;
  }
}
