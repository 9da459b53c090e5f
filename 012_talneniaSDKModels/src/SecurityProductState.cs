using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Four states a security product can be reported in: on, off, snoozed or expired.
    /// </summary>
    public enum SecurityProductState { On, Off, Snoozed, Expired }
}
