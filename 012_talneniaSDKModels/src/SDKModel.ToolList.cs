/*
 * Builds tool models from JSON tool descriptions and keeps them in a list that callers search by
 * tool identifier. Init reads a "tools" array and creates each entry as the type that
 * SDKModel.ToolKindMap registers for its id, or as a plain ToolModelBase, skipping entries that
 * fail. ParseProfiles is a separate, later pass over those tools. CreateInstance builds a single
 * tool the same way but parses its profiles at once.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class ToolList : List<ToolModelBase>
    {
        internal bool _bInitialized = false;

        private bool _bOwner;

        internal ToolList()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ToolModelBase CreateInstance(dynamic RawData)
        {
            // Stays null if the id cast, the construction or the profile parsing throws, so
            // callers get null rather than an exception.
            ToolModelBase toolModel = null;
            try
            {
                Type toolType = null;
                talnenia.SDK.Interop.ToolEnum toolID = (talnenia.SDK.Interop.ToolEnum)RawData.ToolID;
                if (SDKModel.ToolKindMap.TryGetValue(toolID, out toolType))
                    toolModel = (ToolModelBase)Activator.CreateInstance(toolType, RawData);
                else
                    toolModel = new ToolModelBase(RawData);

                toolModel.ParseProfiles();
            }
            catch
            {
            };

            return toolModel;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Init(string MetaData)
        {
            // If JObject.Parse throws, this flag stays false and the exception reaches the caller,
            // though _bOwner is already set.
            _bInitialized = false;
            _bOwner = true;

            dynamic jsonObj = JObject.Parse(MetaData);
            foreach (var jsonTool in jsonObj.tools)
            {
                try
                {
                    talnenia.SDK.Interop.ToolEnum toolID = (talnenia.SDK.Interop.ToolEnum)jsonTool.ToolID;

                    Type toolType = null;
                    ToolModelBase toolModel;
                    if (SDKModel.ToolKindMap.TryGetValue(toolID, out toolType))
                        toolModel = (ToolModelBase)Activator.CreateInstance(toolType, jsonTool);
                    else
                        toolModel = new ToolModelBase(jsonTool);

                    // Profiles are not parsed here; ParseProfiles does that afterwards.
                    this.Add(toolModel);
                }
                catch
                {
                }
            }

            _bInitialized = true;
        }

        public ToolModelBase this[talnenia.SDK.Interop.ToolEnum toolID]
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Linear scan: with duplicate ids the first tool added wins, and no match returns
                // null.
                foreach (ToolModelBase item in this)
                    if (item.ToolID == toolID)
                        return item;

                return null;
            }
        }

        public ToolModelBase this[int toolID]
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                foreach (ToolModelBase item in this)
                    if (((int)item.ToolID) == toolID)
                        return item;

                return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void ParseProfiles()
        {
            foreach (ToolModelBase item in this)
            {
                try
                {
                    // One tool's failure does not stop the others from being parsed.
                    item.ParseProfiles();
                }
                catch
                {
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        ~ToolList()
        {
            // Only Init sets this, so a list that was never initialised releases nothing, and
            // clearing the flag keeps the release to one call.
            if (_bOwner)
            {
                _bOwner = false;
                SDKModel.ReleaseInstance();
            }
        }
    }
}
