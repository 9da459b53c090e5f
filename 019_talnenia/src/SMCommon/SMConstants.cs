/*
 * Names and paths that the System Mechanic program and its modules share: the program's folder,
 * the name of the running instance and the tool service that the engine runs in.
 */
using System.IO;
using System.Reflection;

namespace SMCommon
{
    public static class SMConstants
    {
        public static string AppLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static string RunningInstanceName = "SystemMechanic";
        public static string TalneniaToolServiceExe = Path.Combine(AppLocation, "talneniaToolService.exe");
        public static string TalneniaToolServiceArgs = "/" + RunningInstanceName;
        public static string SystemShieldDefsExecutableName = "SystemShieldDefs.exe";
    }
}
