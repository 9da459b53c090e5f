/*
 * Runs tool actions for one named profile by delegating to a model object. The constructor and
 * InvalidateProfile read the name, tool list and options through that model. PerformAction fires a
 * pending event with true, subscribes the model's event sink to the native tool, activates this
 * profile and runs the action. It then turns the tool's JSON result into a result model through
 * the model's creator, can store it, and fires the pending event with false.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using talnenia.Common;

using Newtonsoft.Json;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class ToolProfile
    {
        public String Name { get; private set; }
        public ToolList Tools { get; private set; }
        public ToolOptionsBase Options {get; protected set; }
        /// <summary>
        /// The dynamic profile is kept so InvalidateProfile can query the model again.
        /// </summary>
        internal dynamic profile;
        internal ToolModelBase model;
        internal ToolProfile(dynamic profile, ToolModelBase model)
        {
            this.profile = profile;
            this.model = model;
            Name = profile.Name;
            Tools = model.GetToolList(profile);
            Options = model.ParseOptions(profile.Options);
        }

        public void InvalidateProfile()
        {
            Tools = model.GetToolList(profile);
            Options = model.ParseOptions(profile.Options);
        }

        public object ReadToolResult(ActionEnum action)
        {
            return model.ReadToolResult(action, Name);
        }
        internal object PerformAction(ActionEnum action, String Param = null, Boolean SaveResult = false, String historyType="")
        {
            // On Windows 10 during updates, Measure returns null before any pending event fires.
            if (action == ActionEnum.Measure && CommonUtil.IsWindowsUpdating() && CommonUtil.IsWindows10())
            {
                GlobalSDKEvents.FireWindowsUpdatedEvent(model.ToolID);
                return null;
            }
            GlobalSDKEvents.FirePendingActionEvent(model.ToolID, action, true);
            ToolResultModelBase result = null;
            int cookie = 0;
            ToolManager tm = SDKModel.GetToolManagerInstance();
            if (tm == null)
            {
                GlobalSDKEvents.FirePendingActionEvent(model.ToolID, action, false);
                return null;
            }
            // The sink GUID names the ToolManagerEvents connection point, so the model's sink gets
            // the tool's events while the action runs.
            Guid sinkId = typeof(ToolManagerEvents).GUID;
            ITool myTool = tm.GetTool((int)model.ToolID) as ITool;
            if (myTool != null)
            {
                IConnectionPointContainer cpc = (IConnectionPointContainer)myTool;
                IConnectionPoint cp;
                cpc.FindConnectionPoint(ref sinkId, out cp);
                // The cookie identifies this subscription for the Unadvise below.
                cp.Advise(model.ActionModule, out cookie);
                try
                {
                    // The action runs only when SetActiveProfile returns 0; otherwise result stays
                    // null.
                    if (myTool.SetActiveProfile(Name, Param) == 0)
                    {

                        myTool.PerformAction((int)action, "", null);
                        // The tool reports its result as JSON text, which is read into a dynamic for
                        // GetResultModel.
                        dynamic res = JsonConvert.DeserializeObject<object>(myTool.Result);
                        result = model.GetResultModel(res);

                        if (SaveResult)
                        {
                            (result as ToolResultModelBase).StoreToolResult(model.DBTable,"");
                            result.RecordHistory(historyType);
                        }
                    }
                }
                finally
                {
                    // The sink is unadvised and the objects released however the action ends.
                    cp.Unadvise(cookie);
                    // Only the engine's COM objects are released; the stand-in's are managed.
                    if (Marshal.IsComObject(myTool))
                    {
                        Marshal.ReleaseComObject(cp);
                        Marshal.ReleaseComObject(cpc);
                        Marshal.ReleaseComObject(myTool);
                    }
                }
            }
            GlobalSDKEvents.FirePendingActionEvent(model.ToolID, action, false);
            return result;
        }

    }
}
