/*
 * Builds, once per process, a fixed map from each tool to a tree that describes the result fields
 * it reports. Each builder method returns a fresh ToolDefinition. Its DataItems and NumberItems
 * name a result's data and number fields, and its ChildListName and Children describe a nested
 * list and the shape of that list's entries, ending at leaf entries with no children. The static
 * constructor calls every builder and stores each result under its ToolEnum key, so callers reach
 * the definitions only through ToolDefinitions.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public static class ToolDefinitionList
    {
        /// <summary>
        /// The static constructor fills this before any code can read it, and the field cannot be
        /// reassigned afterwards, so lookups by ToolEnum see the six entries built there.
        /// </summary>
        public static readonly Dictionary<ToolEnum, ToolDefinition> ToolDefinitions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetSuperTool()
        {
            // The all-in-one tool nests a whole cleaner definition as its single child, so its
            // Signatures entries carry the cleaner's fields and the cleaner's TraceList children.
            // GetPCCleaner is called again here, so this child is a separate object from the CLEAN
            // entry in the map.
            return new ToolDefinition()
            {
                ToolId = ToolEnum.SUPER,
                DataItems = new string[] { "DiskFree", "RegistryError", "StartupProgram", "PrivacyVestiges" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "Signatures",
                Children =
    		    {
	    			GetPCCleaner()
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetPCCleaner()
        {
            // Children is filled with a collection initializer that has no new, so the compiler
            // calls Add on the list the property already holds. ToolDefinition must therefore
            // create that list itself; if Children were null, this would throw.
            return new ToolDefinition()
            {
                ToolId = ToolEnum.CLEAN,
                DataItems = new string[] { "DiskFree", "RegistryError" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "Signatures",
                Children =
                {
                    new ToolDefinition()
                    {
                        // Nested definitions set no ToolId, so they keep ToolEnum's default value;
                        // only the top-level entries are told apart by ToolId.
                        DataItems = new string[] { "DiskFree", "RegistryError" },
                        NumberItems = new string[] { "Discount" },
                        ChildListName = "TraceList",
                        Children =
                        {
                            new ToolDefinition()
                            {
                                // This leaf ends the tree three levels down, in the order cleaner,
                                // Signatures entry, TraceList entry. It carries one data field and
                                // two number fields.
                                DataItems = new string[] { "Name" },
                                NumberItems = new string[] { "Discount", "Quantity" },
                            }
                        }
                    }
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetSecurityOptimizer()
        {
            // Security results list entries that carry two data fields and no number fields.
            return new ToolDefinition()
            {
                ToolId = ToolEnum.SECURITY,
                DataItems = new string[] { "DiskFree", "RegistryError" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "ResultList",
                Children =
                {
                    new ToolDefinition() { DataItems = new string[] { "Title", "IsRecommended" } }
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetNetBooster()
        {
            return new ToolDefinition()
            {
                ToolId = ToolEnum.NETBOOSTER,
                DataItems = new string[] { "DiskFree", "RegistryError" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "ProcessList",
                Children =
                {
                    new ToolDefinition() { DataItems = new string[] { "Name" } }
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetStartupOptimizer()
        {
            // Each ChkItems entry carries DiskFree and BackupPathRegistryValue as data fields, and
            // no number fields.
            return new ToolDefinition()
            {
                ToolId = ToolEnum.STARTUP,
                DataItems = new string[] { "DiskFree", "RegistryError" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "ChkItems",
                Children =
                {
                    new ToolDefinition() { DataItems = new string[] { "DiskFree", "BackupPathRegistryValue" } }
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ToolDefinition GetRegistryCleaner()
        {
            return new ToolDefinition()
            {
                ToolId = ToolEnum.REGISTRY,
                DataItems = new string[] { "DiskFree", "RegistryError" },
                NumberItems = new string[] { "Discount" },
                ChildListName = "Signatures",
                Children =
                {
                    new ToolDefinition()
                    {
                        DataItems = new string[] { "DiskFree", "RegistryError" },
                        NumberItems = new string[] { "Discount" },
                        ChildListName = "TraceList",
                        Children =
                        {
                            new ToolDefinition()
                            {
                                // This has the same three-level shape as the cleaner, but its
                                // trace entries carry RegistryError alongside Name and have no
                                // number fields.
                                DataItems = new string[] { "Name", "RegistryError" }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// This runs once, before the first access to ToolDefinitions. Because the dictionary
        /// initializer calls Add, a repeated key would throw, and that error would surface as a
        /// TypeInitializationException at that first access.
        /// </summary>
        static ToolDefinitionList()
        {
            ToolDefinitions = new Dictionary<ToolEnum, ToolDefinition>() {
        	    { ToolEnum.SUPER, GetSuperTool() },
			    { ToolEnum.CLEAN, GetPCCleaner() },
			    { ToolEnum.SECURITY, GetSecurityOptimizer() },
			    { ToolEnum.STARTUP, GetStartupOptimizer() },
			    { ToolEnum.NETBOOSTER, GetNetBooster() },
                { ToolEnum.REGISTRY, GetRegistryCleaner() }
            };
        }
    }
}
