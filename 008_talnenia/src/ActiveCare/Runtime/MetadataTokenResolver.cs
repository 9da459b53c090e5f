/*
 * Turns integer metadata tokens into runtime type and field handles. Both methods look the token
 * up in the same module handle, which is taken from the first module of the assembly that holds
 * this class. That handle is read once, by a static field initializer, so every call resolves
 * against that module.
 */
#pragma warning disable 1591

namespace ActiveCare.Runtime
{
    internal class MetadataTokenResolver
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            return MetadataTokenResolver.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.RuntimeFieldHandle ResolveFieldHandle(int token)
        {
            return MetadataTokenResolver.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MetadataTokenResolver()
        {
        }

        /// <summary>
        /// The field initializer runs before either Resolve method first reads moduleHandle, so the
        /// methods need no setup call before use.
        /// </summary>
        internal static System.ModuleHandle moduleHandle = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;
    }
}

#pragma warning restore 1591
