/*
 * Checks how AppProperties picks an application from an executable name, the folder and file paths
 * it derives from that choice, and what it keeps when the name matches nothing.
 */
using System;
using System.IO;
using talnenia.Common;
using Xunit;

namespace talnenia.Tests.Common
{
    public class AppPropertiesTests
    {
        [Fact]
        public void LookupIgnoresTheCaseOfTheExecutableAndDerivesTheFolders()
        {
            var properties = new AppProperties();
            // Upper-casing the name shows that the lookup ignores case. The derived paths sit
            // under CommonApplicationData\talnenia, with the updater log in a shared Logs folder
            // and prefixed with the application folder name.
            properties.SetApplicationInfo(TalneniaFolderPaths.SelsarexUtilityExecutableName.ToUpper());

            Assert.NotNull(properties.ApplicationInfo);
            Assert.Equal(CommonConstants.SelsarexUtility, properties.ApplicationFolderName);
            string data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            Assert.Equal(Path.Combine(data, "talnenia", CommonConstants.SelsarexUtility), properties.AppDataFolder);
            Assert.Equal(Path.Combine(data, "talnenia", "Logs", CommonConstants.SelsarexUtility + "SmartUpdater.log"), properties.SmartUpdaterLogFile);
            Assert.Equal(Path.Combine(properties.ActiveCoreFilesFolder, "ActiveSync.exe"), properties.ActiveSyncExecutable);
            Assert.Equal("TaskAutoSyncForceOS_" + CommonConstants.SelsarexUtility, properties.ActiveSyncScheduledTaskName);
        }

        [Fact]
        public void AnUnknownExecutableKeepsTheCompanyDefaultAndNoApplicationId()
        {
            var properties = new AppProperties();
            // With no match ApplicationInfo stays null and the folder name keeps the company
            // default. ApplicationId reads through the null info, so the test expects a
            // NullReferenceException.
            properties.SetApplicationInfo("unknown.exe");

            Assert.Null(properties.ApplicationInfo);
            Assert.Equal(TalneniaFolderPaths.CompanyNameProduct, properties.ApplicationFolderName);
            Assert.Throws<NullReferenceException>(() => properties.ApplicationId);
        }
    }
}
