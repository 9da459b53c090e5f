/*
 * Converts integer metadata tokens into runtime type and field handles, resolving them against the
 * first module of the assembly that declares this class.
 */
namespace MetadataRuntime
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Security;

    internal class MetadataTokenResolver
    {
        /// <summary>
        /// Set once during type initialization, so tokens passed to either method must come from
        /// that first module.
        /// </summary>
        internal static ModuleHandle ModuleHandleValue = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return ModuleHandleValue.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeFieldHandle GetFieldHandle(int token)
        {
            return ModuleHandleValue.GetRuntimeFieldHandleFromMetadataToken(token);
        }
    }
}
