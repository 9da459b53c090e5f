/*
 * MetadataTokenResolver turns metadata tokens into runtime type and field handles. Both methods
 * look tokens up through one shared module handle, which is set when the class is first
 * initialized, before either method runs.
 */
using System;
using System.Runtime.CompilerServices;

namespace MetadataSupport
{
    internal class MetadataTokenResolver
    {
        /// <summary>
        /// A token that is not valid in that module makes the lookup throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeFieldHandle ResolveFieldHandle(int token)
        {
            return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MetadataTokenResolver()
        {
        }

        /// <summary>
        /// Taken from the first module of this class's own assembly, so tokens resolve only against
        /// that module's metadata.
        /// </summary>
        internal static ModuleHandle moduleHandle = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;
    }
}
