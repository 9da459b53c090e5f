/*
 * The suite's Windows scheduled tasks, through the TaskScheduler package: the updater's and the
 * messenger's tasks that the program sets up, their repetition, and their removal. A failure
 * (no task service, no rights) is logged.
 */
using System;
using System.IO;
using Microsoft.Win32.TaskScheduler;

namespace talnenia.Common
{
    public static class TaskScheduleUtils
    {
        /// <summary>Creates the updater's task (ActiveSync checks for updates) and, when asked, the messenger's, unless they exist.</summary>
        public static void InstallerCreateScheduledTasks(bool createMessengerTask)
        {
            AppProperties app = AppProperties.Instance;
            string arguments = CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + app.ExecutableName
                + CommonConstants.AppNameDelimiter + TaskSchedulerConstants.SchedulerCheckForUpdate;
            CreateTask(app.ActiveSyncScheduledTaskName, app.ActiveSyncExecutable, arguments,
                TaskSchedulerConstants.SmartUpdaterScheduledTaskDesc, TaskSchedulerConstants.SmartUpdaterScheduledTaskRepetitionInterval);
            if (createMessengerTask)
            {
                CreateTask(app.ActiveMessengerScheduledTaskName, Path.Combine(app.ActiveCoreFilesFolder, TaskSchedulerConstants.ToasterActionExecutableName), null,
                    TaskSchedulerConstants.ToasterScheduledTaskDesc, TaskSchedulerConstants.ToasterScheduledTaskRepetitionInterval);
            }
        }

        /// <summary>Removes the tasks that InstallerCreateScheduledTasks sets up (on uninstall).</summary>
        public static void InstallerRemoveScheduledTasks()
        {
            talneniaDeleteScheduledTask(AppProperties.Instance.ActiveSyncScheduledTaskName);
            talneniaDeleteScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName);
        }

        /// <summary>Sets the repetition of every trigger of the task to hours and minutes; nothing when that is zero or the task is missing.</summary>
        public static void UpdateScheduledTask(string taskName, int hours, int minutes = 0)
        {
            TimeSpan interval = new TimeSpan(hours, minutes, 0);
            if (interval <= TimeSpan.Zero)
                return;
            try
            {
                using (TaskService service = new TaskService())
                {
                    Task task = service.GetTask(taskName);
                    if (task == null)
                        return;
                    foreach (Trigger trigger in task.Definition.Triggers)
                        trigger.Repetition.Interval = interval;
                    task.RegisterChanges();
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("UpdateScheduledTask failed: " + taskName, ex);
            }
        }

        public static void talneniaDeleteScheduledTask(string taskName)
        {
            try
            {
                using (TaskService service = new TaskService())
                {
                    if (service.GetTask(taskName) != null)
                        service.RootFolder.DeleteTask(taskName, false);
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("talneniaDeleteScheduledTask failed: " + taskName, ex);
            }
        }

        /// <summary>The ActiveCare schedule that the options set: the run frequency (an index into ScheduleTimes) and the power settings.</summary>
        public class TaskScheduledSettings
        {
            /// <summary>Hours between runs for each TimeFrameFrequency; 0 (Never) runs none.</summary>
            public static int[] ScheduleTimes = { 0, 168 };

            public int HoursIntervalIndex { get; set; }
            public bool DisallowStartIfOnBatteryPower { get; set; }
            public bool WakeToRun { get; set; }
        }

        /// <summary>
        /// Creates the task unless it exists: it runs executable with arguments in dirLocation, repeating every repetition,
        /// when the computer is idle (for idleDuration) if idle is set, else daily; highestPrivileges runs it elevated.
        /// </summary>
        public static void ScheduleATask(string dirLocation, string executable, string taskName, string description, TimeSpan repetition,
            string arguments, bool idle, TimeSpan idleDuration, bool highestPrivileges)
        {
            try
            {
                using (TaskService service = new TaskService())
                {
                    if (service.GetTask(taskName) != null)
                        return;
                    TaskDefinition definition = service.NewTask();
                    definition.RegistrationInfo.Description = description;
                    Trigger trigger = idle ? (Trigger)new IdleTrigger() : new DailyTrigger();
                    trigger.Repetition.Interval = repetition;
                    definition.Triggers.Add(trigger);
                    if (idle)
                        definition.Settings.IdleSettings.IdleDuration = idleDuration;
                    if (highestPrivileges)
                        definition.Principal.RunLevel = TaskRunLevel.Highest;
                    definition.Actions.Add(new ExecAction(executable, arguments, dirLocation));
                    service.RootFolder.RegisterTaskDefinition(taskName, definition);
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("ScheduleATask failed: " + taskName, ex);
            }
        }

        /// <summary>Removes the tasks of the paid product (ActiveCare, TUDs and System Shield).</summary>
        public static void DeleteUnPaidTasks()
        {
            talneniaDeleteScheduledTask(TaskSchedulerConstants.ActiveCareScheduledTaskName);
            talneniaDeleteScheduledTask(TaskSchedulerConstants.TUDsDownloadScheduledTaskName);
            talneniaDeleteScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName);
            talneniaDeleteScheduledTask(TaskSchedulerConstants.SSScheduledTaskName);
        }

        private static void CreateTask(string taskName, string executable, string arguments, string description, TimeSpan repetition)
        {
            ScheduleATask(Path.GetDirectoryName(executable), executable, taskName, description, repetition, arguments, false, TimeSpan.Zero, false);
        }
    }
}
