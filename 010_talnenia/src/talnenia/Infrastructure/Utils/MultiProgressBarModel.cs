/*
 * Tracks the progress rows of a group of tools and answers the tools' cancel queries. Setting
 * ParentToolProgress fills the ID lookup map and the displayed list; Initalize then resets the
 * rows and records where each tool's path updates go. After that, the callbacks route progress,
 * path and cancel events to rows by tool ID. Cancel requests from the whole window or from a
 * single row collect in one list, which QueryCancelCallback drains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using talnenia.Infrastructure.Utils;
using System.Resources;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
namespace talnenia.Infrastructure.Utils
{
    public class MultiProgressBarModel : NotificationObject
    {
        /// <summary>
        /// ID that CancelClick puts on the cancel list, so a later QueryCancelCallback for this ID
        /// is answered with Cancel.
        /// </summary>
        ToolEnum m_ToolId;
        /// <summary>
        /// Pending cancel requests. An ID may appear more than once, and each matching query
        /// removes one occurrence.
        /// </summary>
        List<ToolEnum> m_CanceledToolIdList;

        public MultiProgressBarModel(ToolEnum toolId)
        {
            m_CanceledToolIdList = new List<ToolEnum>();
            ToolProgressList = new ObservableCollection<ToolProgressModel>();
            m_ToolProgressMap = new Dictionary<ToolEnum, ToolProgressModel>();
            m_LastModifiedToolList = new Dictionary<ToolEnum, ToolEnum>();

            m_ToolId = toolId;
            CancelCommand = new DelegateCommand(new Action(CancelClick));
        }


        public List<ToolEnum> CanceledToolId
        {
            get
            {
                return m_CanceledToolIdList;
            }
        }

        ICommand m_CancelCommand;
        /// <summary>
        /// Cancel Command
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return m_CancelCommand;
            }
            set
            {
                m_CancelCommand = value;
            }
        }

        /// <summary>
        /// Only top-level rows that are below 100 and still running are marked. A row at 100 keeps
        /// its text, and sub-tool rows are left unchanged because the loop does not descend into
        /// them.
        /// </summary>
        public void CancelClick()
        {
            // Stays false until Initalize sets it back to true.
            IsCancelEnabled = false;

            lock (m_CanceledToolIdList)
            {
                m_CanceledToolIdList.Add(m_ToolId);
            }

            foreach (ToolProgressModel toolProgress in ToolProgressList)
            {
                if (toolProgress.CurrentProgress < 100)
                {
                    if (toolProgress.IsToolRunning)
                    {
                        toolProgress.ProgressText = "CanceledText";

                        toolProgress.IsToolRunning = false;
                    }
                }
            }
        }

        /// <summary>
        /// Call after ParentToolProgress is set, since it walks ToolProgressList. It replaces the
        /// cancel list and the parent map instead of clearing them, so a list taken earlier from
        /// CanceledToolId is no longer the one being updated.
        /// </summary>
        public void Initalize()
        {
            IsCancelEnabled = true;
            m_CanceledToolIdList = new List<ToolEnum>();
            m_LastModifiedToolList = new Dictionary<ToolEnum, ToolEnum>();

            InitToolProgressModel(ToolProgressList, ToolEnum.None);
        }

        /// <summary>
        /// Walks the row tree depth first. It resets each row, hooks the row's cancel event to
        /// ToolCancelClick and records the row its path updates go to. A top-level row maps to
        /// itself and a deeper row maps to its direct parent: for top row A with sub-row B and B's
        /// sub-row C, the map gets A to A, B to A and C to B. If an ID repeats, its first entry
        /// wins.
        /// </summary>
        void InitToolProgressModel(ObservableCollection<ToolProgressModel> toolProgressList, ToolEnum parentToolId)
        {
            if (toolProgressList == null)
            {
                return;
            }

            foreach (ToolProgressModel toolProgress in toolProgressList)
            {
                toolProgress.CurrentProgress = 0;
                toolProgress.ProgressText = "";
                toolProgress.ActionText = "";
                toolProgress.IsToolRunning = true;
                toolProgress.ToolCancelEvent = new ToolCancelEvent(ToolCancelClick);
                // A row whose ID is None passes None down as the parent, so its children are
                // treated as top-level and map to themselves.
                if (parentToolId != ToolEnum.None)
                {
                    if (!m_LastModifiedToolList.ContainsKey(toolProgress.ToolModel.ToolID))
                    {
                        m_LastModifiedToolList.Add(toolProgress.ToolModel.ToolID, parentToolId);
                    }
                }
                else
                {
                    if (toolProgress.ToolModel.ToolID != ToolEnum.None && !m_LastModifiedToolList.ContainsKey(toolProgress.ToolModel.ToolID))
                    {
                        m_LastModifiedToolList.Add(toolProgress.ToolModel.ToolID, toolProgress.ToolModel.ToolID);
                    }
                }

                if (toolProgress.SubToolProgressList != null && toolProgress.SubToolProgressList.Count > 0)
                {
                    InitToolProgressModel(toolProgress.SubToolProgressList, toolProgress.ToolModel.ToolID);
                }
            }
        }

        /// <summary>
        /// Reached through a row's ToolCancelEvent. It queues that tool's ID so the tool's next
        /// cancel query reports Cancel.
        /// </summary>
        void ToolCancelClick(ToolEnum toolId)
        {
            lock (m_CanceledToolIdList)
            {
                m_CanceledToolIdList.Add(toolId);
            }
        }

        bool m_IsCancelEnabled = true;
        /// <summary>
        /// Cancel Enable
        /// </summary>
        public bool IsCancelEnabled
        {
            get
            {
                return m_IsCancelEnabled;
            }
            set
            {
                if (m_IsCancelEnabled != value)
                {
                    m_IsCancelEnabled = value;
                    RaisePropertyChanged(() => IsCancelEnabled);
                }
            }
        }

        int m_CurrentProgress = 0;
        /// <summary>
        /// Current Progress
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return m_CurrentProgress;
            }
            set
            {
                if (m_CurrentProgress != value)
                {
                    m_CurrentProgress = value;
                    RaisePropertyChanged(() => CurrentProgress);
                }
            }
        }

        public void ProgressCallback(
            ToolModelBase tool,
            ProgressEventArgs e)
        {
            ToolProgressModel toolProgress = null;

            // Unknown IDs are ignored. For example, Completed 42 shows "42%" and sets the bar to
            // 42.
            if (m_ToolProgressMap.TryGetValue((ToolEnum)e.ToolID, out toolProgress))
            {
                toolProgress.ProgressText = string.Format("{0}%", e.Completed);
                toolProgress.CurrentProgress = e.Completed;
            }
        }

        public void ActionBeginCallback(ToolModelBase tool, ActionEventArgs e)
        {

        }

        public void ActionEndCallback(ToolModelBase tool, ActionEventArgs e)
        {
            ToolProgressModel toolProgress = null;

            if (m_ToolProgressMap.TryGetValue((ToolEnum)e.ToolID, out toolProgress))
            {
                // Clears the path text that PathUpdateCallback set, once the action ends.
                toolProgress.ActionText = "";
            }
        }

        public void PathUpdateCallback(ToolModelBase tool, PathEventArgs e)
        {
            // IDs that InitToolProgressModel did not record are dropped.
            if (!m_LastModifiedToolList.ContainsKey((ToolEnum)e.ToolID))
            {
                return;
            }

            ToolProgressModel toolProgress = null;

            // The path goes to the mapped row, which for a sub-tool is its parent's row.
            ToolEnum parentTool = m_LastModifiedToolList[(ToolEnum)e.ToolID];
            if (m_ToolProgressMap.TryGetValue(parentTool, out toolProgress))
            {
                toolProgress.ActionText = e.Path;
            }
        }

        public void ResetCancelCallback(ToolModelBase tool, ToolCancelEventArg e)
        {
            ToolProgressModel toolProgress = null;

            // Marks the row the same way CancelClick does, but for this one tool only.
            if (m_ToolProgressMap.TryGetValue((ToolEnum)e.ToolID, out toolProgress))
            {
                toolProgress.ProgressText = "CanceledText";
                toolProgress.IsToolRunning = false;
            }
        }

        public void QueryCancelCallback(ToolModelBase tool, ToolCancelEventArg e)
        {
            lock (m_CanceledToolIdList)
            {
                // Consumes one request: Cancel is set and one occurrence is removed, so a later
                // query for the same ID gets no Cancel unless the ID was added again.
                if (m_CanceledToolIdList.Contains((ToolEnum)e.ToolID))
                {
                    e.Cancel = true;
                    m_CanceledToolIdList.Remove((ToolEnum)e.ToolID);
                }
            }
        }


        ObservableCollection<ToolProgressModel> m_ToolProgressList;
        /// <summary>
        /// Tool Progress List
        /// </summary>
        public ObservableCollection<ToolProgressModel> ToolProgressList
        {
            get
            {
                return m_ToolProgressList;
            }
            set
            {
                m_ToolProgressList = value;
                RaisePropertyChanged(() => ToolProgressList);
            }
        }

        /// <summary>
        /// Maps a tool ID to the ID of the row that shows its path; filled by
        /// InitToolProgressModel.
        /// </summary>
        Dictionary<ToolEnum, ToolEnum> m_LastModifiedToolList;


        /// <summary>
        /// Row lookup by tool ID for the callbacks; filled only when ParentToolProgress is set.
        /// </summary>
        Dictionary<ToolEnum, ToolProgressModel> m_ToolProgressMap;
        /// <summary>
        /// 동일 화면의 두개 이상의 ToolProgress를 사용하기 위해
        /// </summary>
        public ToolProgressModel ParentToolProgress
        {
            set
            {
                // Clearing first drops the rows of any previous parent, so callbacks reach only
                // this parent's items.
                m_ToolProgressMap.Clear();
                value.EnumItems(m_ToolProgressMap);

                // The parent's own row is not displayed, only its sub-rows.
                ToolProgressList = value.SubToolProgressList;
            }
        }
    }
}
