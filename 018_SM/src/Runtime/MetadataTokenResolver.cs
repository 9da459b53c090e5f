/*
 * Turns metadata tokens into runtime type and field handles. Both resolvers share one module
 * handle, taken once from the first module of this class's assembly, so tokens must come from that
 * module.
 */
using System;
using System.Runtime.CompilerServices;


namespace Runtime
{
	internal class MetadataTokenResolver
	{
		internal static ModuleHandle moduleHandle = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			// A token that does not name a type in that module makes the runtime throw instead of
			// returning a handle.
			return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetadataTokenResolver()
		{
		}
	}
}
