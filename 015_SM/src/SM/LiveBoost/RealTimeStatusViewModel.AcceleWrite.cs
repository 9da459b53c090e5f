/*
 * Handles the write-acceleration feature of the status view model. One method runs two external
 * commands in turn to install a filter driver and then start it; the other fetches the
 * acceleration tool from the shared SDK model and enables or disables it to match IsAcceleWrite.
 * Both methods log any exception and swallow it, so callers never see a failure.
 */
using talnenia.Common;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace SM.LiveBoost
{
    public partial class RealTimeStatusViewModel : NotificationObject
    {
        /// <summary>
        /// Install Drivers for Accele Write
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions] //.Net 4
        private void InstallAcceleWriteDriver()
        {
            try
            {
                CommonUtil.ExecuteProcess(
                    SMCommon.SMConstants.RUNDLL32Exe,
                    SMCommon.SMConstants.PDFsFilterInf,
                    true, 5);

                // Runs only after the install command returns, since a driver must be installed
                // before it can be started.
                CommonUtil.ExecuteProcess(
                    SMCommon.SMConstants.CommandExe,
                    SMCommon.SMConstants.NetStartPDFsFilter,
                    true, 5);
            }
            catch (Exception exc)
            {
                // Because of HandleProcessCorruptedStateExceptions, this also catches
                // corrupted-state exceptions such as access violations.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exc, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Enables or Disables AcceleWrite.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions] //.Net 4
        private void EnableDisableAcceleWrite()
        {
            try
            {
                // If the tool entry is not an AcceleWriteToolModel, the cast throws and the
                // exception is only logged.
                var acceleWriteToolNew = (AcceleWriteToolModel)SDKModel.Tools[ToolEnum.AcceleWriteNew];

                var actionEnum = IsAcceleWrite ? ActionEnum.AcceleWriteEnable : ActionEnum.AcceleWriteDisable;
                // Both actions pass the same profile name, so only the action value differs.
                acceleWriteToolNew.PerformAction(actionEnum, ProfileEnum.AcceleWriteEnable.ToString(), false);
            }
            catch (Exception exc)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), exc, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }
    }
}
