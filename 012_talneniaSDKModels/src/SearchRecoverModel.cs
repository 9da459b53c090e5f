/*
 * Runs the search-and-recover tool through its profiles. Each public call picks a profile, packs
 * its arguments into a JSON string and casts the result of PerformAction to
 * SearchRecoverToolResult. A volume scan uses the Default profile for smart search and
 * AdvancedUser otherwise, while a drive scan always uses AdvancedUser. Recover sends the selected
 * items of an earlier result together with that result's session ID. Items reported through
 * ItemFound are parsed from JSON and forwarded as SRFileFound to OnFileFound.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.SDK.Interop;
using System.Dynamic;

namespace talnenia.SDKModels
{
    public class SearchRecoverModel : ToolModelBase
    {
        public event SRFileFoundEventHandler OnFileFound;

        public SearchRecoverModel(object toolResult)
            : base(toolResult)
        {
            // Subscribing here routes every item the base reports through OnItemFound for as long
            // as this instance lives.
            ItemFound += OnItemFound;
        }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new SearchRecoverToolResult(RawResult);
        }

        public SearchRecoverToolResult Analyze(string Volume, bool SmartSearch, bool StrongScan)
        {
            ToolProfile profile;
            if (SmartSearch)
                profile = Profiles[ProfileEnum.Default.ToString()];
            else
                profile = Profiles[ProfileEnum.AdvancedUser.ToString()];
            JObject onjJson = new JObject();
            onjJson["Volume"] = Volume;
            onjJson["StrongScan"] = StrongScan;
            // The cast throws InvalidCastException if PerformAction returns anything other than a
            // SearchRecoverToolResult.
            SearchRecoverToolResult result = (SearchRecoverToolResult)profile.PerformAction(ActionEnum.Analyze, onjJson.ToString());
            return result;
        }

        public SearchRecoverToolResult Analyze(int Drive)
        {
            ToolProfile profile = Profiles[ProfileEnum.AdvancedUser.ToString()];
           
            JObject onjJson = new JObject();
            onjJson["Drive"] = Drive;
            SearchRecoverToolResult result = (SearchRecoverToolResult)profile.PerformAction(ActionEnum.Analyze, onjJson.ToString());
            return result;
        }

        public SearchRecoverToolResult Recover(SearchRecoverToolResult items, string DestFolder)
        {
            ToolProfile profile = Profiles[ProfileEnum.Default.ToString()];
            JObject onjJson = new JObject();
            dynamic list = items.GetSelectedItems();
            // The session ID of the earlier scan is sent under the "Volume" key.
            onjJson["Volume"] = items.SessionID;
            // Serializing and then reparsing turns the dynamic list into a JArray. JArray.Parse
            // throws if the list does not serialize to a JSON array.
            onjJson["Recover"] = JArray.Parse(JsonConvert.SerializeObject(list));
            onjJson["DestFolder"] = DestFolder;

            SearchRecoverToolResult result = (SearchRecoverToolResult)profile.PerformAction(ActionEnum.Recover, onjJson.ToString());
            return result;
        }

        public bool Preview(SearchRecoverItem item, string DestFolder)
        {
            return true;
        }
        internal void OnItemFound(object sender, ItemEventArgs e)
        {
            // With no subscribers, parsing is skipped entirely.
            if (OnFileFound != null)
            {
                try
                {
                    ToolModelBase toolModel = (ToolModelBase)sender;
                    // e.Path carries a JSON object whose field names are matched exactly as
                    // spelled below. Any missing field or failed conversion lands in the catch,
                    // and that item is not forwarded.
                    dynamic dItem = JObject.Parse(e.Path);
                    SRFileCondition condition = (SRFileCondition)(int)dItem.condition;
                    string Virus_Name = dItem.Virus_name;
                    string FileName = dItem.FileName;
                    long Size = (long)dItem.Size;
                    DateTime DateModified = dItem.DateModified;
                    int VirusType = (int)dItem.VirusType;
                    OnFileFound.Invoke(new SRFileFound(Virus_Name, FileName, Size, DateModified, condition, VirusType));
                }
                catch { }
            }

        }
    }
}
