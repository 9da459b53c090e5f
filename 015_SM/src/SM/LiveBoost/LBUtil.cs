/*
 * Reads Windows performance counters through System.Diagnostics. One method creates a CPU counter
 * and keeps it in a field. The other opens memory counters one at a time, each replacing the
 * previous one in a shared field, and writes the readings into its ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SM.LiveBoost
{
    public class LBUtil
    {
        PerformanceCounter cpuc;
        PerformanceCounter ramc;

        public void InitialiseCPUCounter()
        {
            cpuc = new PerformanceCounter("System", "Processor Queue Length", "", true);
        }

        /// <summary>
        /// Each value comes from NextValue on a newly opened read-only counter. The call throws
        /// InvalidOperationException when a named category or counter does not exist on the
        /// machine.
        /// </summary>
        public void ReadRAMCounter(ref float availbleMem, ref float cachedMem, ref float usedMem)
        {
            ramc = new PerformanceCounter("Memory", "Available Bytes", true);
            availbleMem = ramc.NextValue();
            ramc = new PerformanceCounter("Memory", "Cache Bytes", true);
            cachedMem = ramc.NextValue();
            ramc = new PerformanceCounter("Memory", "Pool Nonpaged Bytes", true);
            cachedMem += ramc.NextValue();
            ramc = new PerformanceCounter("Memory", "Pool Paged Bytes", true);
            cachedMem += ramc.NextValue();
            ramc = new PerformanceCounter("Memory", "Committed Bytes", true);
            usedMem = ramc.NextValue();
        }
    }
}
