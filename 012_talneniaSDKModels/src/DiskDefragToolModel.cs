/*
 * Relays defragmentation requests to a named profile and turns the engine's JSON custom-data
 * messages into drive-map events. PerformDefragAction packs the chosen drives into a JSON
 * parameter string and returns the profile's result as a DiskDefragToolResult. OnCustomData parses
 * each JSON message, reads its event type and raises the matching full-map or data-map event, but
 * only when it has subscribers.
 */
using System;
using System.Collections.Generic;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class DiskDefragToolModel : ToolModelBase
    {
        public event BitmapCompleteEventHandler BitmapComplete;
        public event BitmapUpdateEventHandler BitmapUpdate;

        public event BitmapCompleteEventHandler DataBitmapComplete;
        public event BitmapUpdateEventHandler DataBitmapUpdate;

        public DiskDefragToolModel(object toolResult)
            : base(toolResult)
        {
        }

        /// <summary>
        /// Builds results as DiskDefragToolResult, the type PerformDefragAction casts to.
        /// </summary>
        override internal ToolResultModelBase GetResultModel(object RawResult)
        {
            return new DiskDefragToolResult(RawResult);
        }

        #region Custom Tool 의 경우에 결과에 대한 Helper
        public DiskDefragToolResult PerformDefragAction(ActionEnum action, List<string> drives,
string profileName, bool SaveResult)
        {
            JObject jobject = new JObject();
            // For drives ["C:","D:"] the parameter becomes {"DefragTargetListKey":["C:","D:"]}; an
            // empty list gives an empty array.
            jobject["DefragTargetListKey"] = JToken.FromObject(drives);
            
            // The cast throws InvalidCastException if the returned result is not a
            // DiskDefragToolResult.
            return (DiskDefragToolResult)Profiles[profileName].PerformAction(action,
jobject.ToString(), SaveResult, "");
        }
        #endregion

        override internal void OnCustomData(int Index, int ToolID, int Level, int Action, CustomDataType DataType, string Data)
        {
            try
            {
                // Messages that are not JSON are ignored.
                if (DataType == CustomDataType.CDT_JSON)
                {
                    dynamic obj = JObject.Parse(Data);
                    // The numeric event code is cast to the enum, so a code with no matching case
                    // raises nothing.
                    switch ((BitmapHandlerType)obj.CDFE_BitmapEvent)
                    {
                        case BitmapHandlerType.BHT_BitmapUpdate:
                            if (BitmapUpdate != null)
                            {
                                int index = (int)obj.CDFE_BitmapIndex;
                                // The percentage is narrowed to short.
                                short pct = (short)obj.CDFE_BitmapPercent;
                                BitmapUpdate(new BitmapUpdate(index, pct));
                            }
                            break;
                        case BitmapHandlerType.BHT_BitmapComplete:
                            if (BitmapComplete != null)
                            {
                                string bitmapData = (string)obj.CDFE_BitmapData;
                                BitmapComplete(new BitmapComplete(bitmapData));
                            }
                            break;
                        // Data-map messages reuse the same payload fields and event argument types
                        // as the full map.
                        case BitmapHandlerType.BHT_DataBitmapComplete:
                            if (DataBitmapComplete != null)
                            {
                                string bitmapData = (string)obj.CDFE_BitmapData;
                                DataBitmapComplete(new BitmapComplete(bitmapData));
                            }
                            break;
                        case BitmapHandlerType.BHT_DataBitmapUpdate:
                            if (DataBitmapUpdate != null)
                            {
                                int index = (int)obj.CDFE_BitmapIndex;
                                short pct = (short)obj.CDFE_BitmapPercent;
                                DataBitmapUpdate(new BitmapUpdate(index, pct));
                            }
                            break;
                    }

                }
            }
            catch
            {
                // Malformed JSON, missing fields or failed conversions land here, so the message
                // raises no event.
                DataType = CustomDataType.CDT_JSON;
            }
        }
    }
}
