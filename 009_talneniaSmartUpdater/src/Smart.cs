/*
 * Defines a status-and-progress callback and the silent-or-visible install choice.
 */
namespace talnenia.SmartUpdater
{
    public delegate void StatusEventHandler(string status, int progress);

    public enum InstallType
    {
        InstallSilently = 1,
        /// <summary>
        /// Implicitly 2, following InstallSilently's explicit 1.
        /// </summary>
        InstallWithUI
    }
}
