/*
 * The scheduled-task work of the installer's Win32TaskScheduler assembly (which the tree lacks;
 * built into Bootstrap), on the TaskScheduler package. Each product keeps its tasks in its own
 * folder of the Task Scheduler library; the names are those Control.DisableTasks lists.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32.TaskScheduler;

namespace Win32TaskScheduler
{
    public static class Win32TaskSchedulerControl
    {
        private const string SOLLATIAFolder = "talnenia technologies";

        /// <summary>Registers the daily update check of the installed product (ActiveSync.exe).</summary>
        public static void CreateSMUDTasks()
        {
            using (TaskService service = new TaskService())
            {
                TaskFolder folder = service.RootFolder.SubFolders.Exists(SOLLATIAFolder) ? service.GetFolder(SOLLATIAFolder) : service.RootFolder.CreateFolder(SOLLATIAFolder);
                TaskDefinition definition = service.NewTask();
                definition.Triggers.Add(new DailyTrigger());
                definition.Actions.Add(new ExecAction(Path.Combine(Bootstrap.Command.InstallationTarget, "ActiveSync.exe"), "SchedulerCheckForUpdate", Bootstrap.Command.InstallationTarget));
                definition.Principal.RunLevel = TaskRunLevel.Highest;
                folder.RegisterTaskDefinition("ActiveSync-SystemMechanic", definition);
            }
        }

        public static void DeleteSCUTasks()
        {
            DeleteFolderTasks("System Checkup");
        }

        public static void DeleteSOLLATIATasks()
        {
            DeleteFolderTasks(SOLLATIAFolder);
        }

        public static void DeletePhoenix360Tasks()
        {
            DeleteFolderTasks("Phoenix360");
        }

        /// <summary>Deletes every task in the folder, then the folder itself.</summary>
        private static void DeleteFolderTasks(string folderName)
        {
            using (TaskService service = new TaskService())
            {
                if (!service.RootFolder.SubFolders.Exists(folderName))
                    return;
                TaskFolder folder = service.GetFolder(folderName);
                foreach (string taskName in folder.Tasks.Select(t => t.Name).ToList())
                    folder.DeleteTask(taskName, false);
                service.RootFolder.DeleteFolder(folderName, false);
            }
        }
    }
}
