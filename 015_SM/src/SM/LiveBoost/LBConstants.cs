/*
 * Live Boost's own names: the governor's folder for each process bitness beside the program (the
 * installer's x86 and x64 folders), where GvrMgr.dll and the governor's driver files lie, and the
 * AcceleWrite problem id the engine reports while the write accelerator is active.
 */
namespace SM.LiveBoost
{
    public static class LBConstants
    {
        public const string EsGovernor_x64_Dll = "x64";
        public const string EsGovernor_Win32_Dll = "x86";
    }

    public static class AcceleWriteProblems
    {
        public const string Active = nameof(Active);
    }
}
