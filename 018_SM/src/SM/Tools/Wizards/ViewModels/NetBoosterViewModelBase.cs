/*
 * Runs one of six network-tuning modes on a background task and stores the returned result in
 * resultModel. ToolModel and m_OptMode must be set before StartToolActionThread is called, and
 * prop must also be filled when writing settings. Only reading the current settings raises
 * ModelChanged. Exceptions are logged and swallowed, so callers never see a failure.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Logging;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using System.Dynamic;
using Microsoft.Practices.Prism.Events;
using talnenia.Common;


namespace SM.Tools.Wizards.ViewModels
{
    public class NetBoosterViewModelBase : NotificationObject
    {
        public event ChangedEventHandler ModelChanged;        
        /// <summary>
        /// Localized option labels in the fixed order set by the constructor, so any lookup by
        /// index depends on that order.
        /// </summary>
        protected string[] TcpValues;
        /// <summary>
        /// Dynamic member bag that is passed as-is to ToolModel when the WriteCurrentSettings mode
        /// runs.
        /// </summary>
        protected dynamic prop;

        protected enum OptimizationMode
        {
            ReadCurrentSettings = 0,
            WriteCurrentSettings = 1,
            RestoreWindowsDefault = 2,
            RestoreOriginal = 3,
            Optimize = 4,
            UpdateDNS = 5
        }

        /// <summary>
        /// Read on the worker thread when the task starts, so it must be set before
        /// StartToolActionThread is called.
        /// </summary>
        protected OptimizationMode m_OptMode;
        protected NetBoosterToolModel ToolModel;
        protected NetBoosterToolResult resultModel;
        protected IEventAggregator m_EventAggregator;

        protected NetBoosterViewModelBase()   
        {
            TcpValues = new string[] { talnenia.Resources.Resources.Resources.NB_Default, 
                                       talnenia.Resources.Resources.Resources.NB_Enabled, 
                                       talnenia.Resources.Resources.Resources.NB_Disabled, 
                                       talnenia.Resources.Resources.Resources.NB_Normal,
                                       talnenia.Resources.Resources.Resources.NB_Highlyrestricted,
                                       talnenia.Resources.Resources.Resources.NB_Restricted,
                                       talnenia.Resources.Resources.Resources.NB_Experimental,
                                       talnenia.Resources.Resources.Resources.NB_Automatic,
                                       talnenia.Resources.Resources.Resources.NB_None,
                                       talnenia.Resources.Resources.Resources.NB_Ctcp,
                                       ""
                                    };            
            prop = new ExpandoObject();
        }

        protected virtual void OnModelChanged(EventArgs e)
        {
            if (ModelChanged != null)
            {
                ModelChanged(this, e);
            }
        }

        /// <summary>
        /// Being async void, this returns at the await, so callers cannot wait for completion or
        /// see the result.
        /// </summary>
        protected async void StartToolActionThread()
        {
            try
            {
                await Task.Run(() => PerformToolAction());
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
        }

        protected void PerformToolAction()
        {
            try
            {
                switch (m_OptMode)
                {
                    case OptimizationMode.ReadCurrentSettings:
                        // This is the only branch that raises ModelChanged, and it does so on the
                        // thread-pool thread, so WPF handlers must marshal to the dispatcher
                        // before touching UI.
                        resultModel = ToolModel.PerformAction(ActionEnum.Start, ProfileEnum.Optimized.ToString(), false);
                        OnModelChanged(EventArgs.Empty);
                        break;

                    case OptimizationMode.RestoreOriginal:
                        // The three repair modes differ only in the profile name they pass.
                        resultModel = ToolModel.PerformRepair(ProfileEnum.Original.ToString(), true);
                        break;

                    case OptimizationMode.RestoreWindowsDefault:
                        resultModel = ToolModel.PerformRepair(ProfileEnum.WindowsDefault.ToString(), true);
                        break;

                    case OptimizationMode.Optimize:
                        resultModel = ToolModel.PerformRepair(ProfileEnum.Optimized.ToString(), true);
                        break;

                    case OptimizationMode.WriteCurrentSettings:
                        // Sends the caller-filled prop bag with the Stop action.
                        resultModel = ToolModel.PerformNetTunerTCPAction(ActionEnum.Stop, prop, true);
                        break;

                    case OptimizationMode.UpdateDNS:
                        resultModel = ToolModel.PerformNetTunerDNSAction(ActionEnum.Stop, true);
                        break;
                    // Mode values outside the enum do nothing and leave resultModel as it was.
                    default:
                        break;
                }
            }
            catch(Exception e)
            {
                // A throwing call skips its assignment, so resultModel is cleared rather than kept.
                resultModel = null;
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }            
        }
    }
}
