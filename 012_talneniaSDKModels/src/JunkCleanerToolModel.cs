/*
 * Builds the junk-file cleaner's pattern list, relays engine data as events and runs the tool's
 * actions. GetToolList reads the profile's flagged targets into DefaultPatterns on every call. It
 * then returns patterns built either from those same targets or, if the user's saved pattern table
 * has rows, from that table. GetSelectedTools packs the names of the selected sub-tools under this
 * tool's ID. OnCustomData turns Drive-type JSON text into ResultUpdate events, and PerformAction
 * returns the base action result as a JunkCleanerToolResult.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Newtonsoft.Json.Linq;
using Microsoft.Practices.Prism.Commands;

using talnenia.SDK;
using talnenia.Controller;
using talnenia.SDK.Interop;
using talnenia.Controller.SQLite;

namespace talnenia.SDKModels {
    public class JunkCleanerToolModel : ToolModelBase {
        /// <summary>
        /// 패턴 업데이트 정의
        /// </summary>
        public event ResultUpdateEventHandler ResultUpdate;
        /// <summary>
        /// 디폴트 패턴을 보여준다.
        /// </summary>
        public ToolList DefaultPatterns;
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="toolResult"></param>
        public JunkCleanerToolModel(object toolResult) : base(toolResult) {
            DefaultPatterns = new ToolList();
        }
        /// <summary>
        /// 패턴정보 업데이트
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="ToolID"></param>
        /// <param name="Level"></param>
        /// <param name="Action"></param>
        /// <param name="DataType"></param>
        /// <param name="Data"></param>
        internal override void OnCustomData(int Index, int ToolID, int Level, int Action, talnenia.SDK.Interop.CustomDataType DataType, string Data) {
            // Only Drive-type data is parsed, and only when a handler is attached; all other data
            // is dropped without parsing. JObject.Parse throws if Data is not a JSON object.
            if (DataType == CustomDataType.Drive && ResultUpdate != null) {
                dynamic json = JObject.Parse(Data);
                // The first event argument is the DataType property read from the parsed JSON, not
                // the DataType parameter of this method.
                ResultUpdate(this, new ResultUpdateEventArgs(json.DataType, ToolID, Level, Action, json));
            }
        }
        internal override ToolResultModelBase GetResultModel(dynamic RawResult) {
            JunkCleanerToolResult result = new JunkCleanerToolResult(RawResult);
            return result;
        }
        /// <summary>
        /// 검사시 사용한 툴정보를 Dictionary에 맵핑해서 전달
        /// </summary>
        /// <param name="tools"></param>
        /// <returns></returns>
        internal override dynamic GetSelectedTools(ToolList tools) {
            // With a selected sub-tool named "A", the result is { Category = ToolID, Tools = [ {
            // Name = "A" } ] }. A null list or one with nothing selected still returns the object,
            // with an empty Tools list.
            dynamic returnProfile = new System.Dynamic.ExpandoObject();
            returnProfile.Category = this.ToolID;
            returnProfile.Tools = new List<System.Dynamic.ExpandoObject>();
            if (tools != null) {
                foreach (ToolModelBase tool in tools) {
                    if (tool.IsSelected) {
                        dynamic target = new System.Dynamic.ExpandoObject();
                        target.Name = tool.Name;
                        returnProfile.Tools.Add(target);
                    }
                }
            }
            return returnProfile;
        }

        /// <summary>
        /// 프로파일 세팅
        /// </summary>
        /// <param name="RawProfile"></param>
        /// <returns></returns>
        internal override ToolList GetToolList(dynamic RawProfile) {
            if (RawProfile == null) {
                return null;
            }
            // The clone lets the loops below write Category, PatternName and PatternType without
            // changing the caller's profile.
            dynamic Profile = ((JToken)RawProfile.Profile).DeepClone();
            // The list is cleared first so repeated calls do not pile up duplicate defaults.
            DefaultPatterns.Clear();
            foreach (dynamic Target in Profile.Targets) {
                if ((bool)Target.Flag) {
                    Target.Category = 5010;
                    Target.PatternName = Target.Name;
                    Target.PatternType = Target.Name;
                    DefaultPatterns.Add(new JunkCleanerSubToolModel(Target));
                }
            }
            ToolList filePatterns = new ToolList();
            NameValueColumns[] patterns = UserDBController.Instance.UserData.JunkFilePatternsTable;
            // With no saved patterns, the returned list is rebuilt from the flagged profile
            // targets as new sub-tool objects, separate from DefaultPatterns. For example, 3
            // targets with 2 flagged give 2 entries in each list.
            if (patterns == null || patterns.Length == 0) {//패턴목록을 프로파일로 로딩
                foreach (dynamic Target in Profile.Targets) {
                    if ((bool)Target.Flag) {
                        Target.Category = 5010;
                        Target.PatternName = Target.Name;
                        Target.PatternType = Target.Name;
                        filePatterns.Add(new JunkCleanerSubToolModel(Target));
                    }
                }
            } else {//로딩된 패턴목록을 출력
                // Saved patterns replace the profile targets in the returned list, but
                // DefaultPatterns is still filled from the profile. Each row's Name becomes both
                // PatternName and PatternType, and its Value becomes PatternValue.
                foreach (NameValueColumns pattern in patterns) {
                    dynamic filePattern = new JObject();
                    filePattern.Category = 5010;
                    filePattern.PatternName = pattern.Name;
                    filePattern.PatternType = pattern.Name;
                    filePattern.PatternValue = pattern.Value;
                    filePattern.IsPassWordRequired = false;
                    filePatterns.Add(new JunkCleanerSubToolModel(filePattern));
                }
            }
            return filePatterns;
        }
        public JunkCleanerToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult) {
            // The base overload is called with an empty string as its fourth argument. The cast
            // throws InvalidCastException if that overload returns a different result type.
            return (JunkCleanerToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }
}
