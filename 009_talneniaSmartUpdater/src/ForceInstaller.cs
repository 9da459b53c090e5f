/*
 * Runs one update pass: when UpdaterUtil reports a newer version, a Relocator built with true
 * installs it. Any exception from that is logged and swallowed.
 */
using System;
using System.Runtime.CompilerServices;
namespace talnenia.SmartUpdater
{
    public class ForceInstaller
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunUpdater()
        {
            if (UpdaterUtil.IsNewVersionAvailable())
            {
                try
                {
                    var clazz = new Relocator(true);
                    clazz.InstallUpdates();
                }
                catch (Exception exc)
                {
                    UpdaterUtil.Log("Failed to update smartUpdater", exc, 0, 0);
                }
            }
            // The process exits with code 0 whether the update ran, failed or was not needed.
            Environment.Exit(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ForceInstaller()
        {
        }
    }
}
