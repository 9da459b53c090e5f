/*
 * Supplies an internal Initialize entry point plus instance and static constructors, all with
 * empty bodies; NoInlining keeps each one a separate call rather than folded into its callers.
 */
using System.Runtime.CompilerServices;

namespace ModuleInitialization
{
    internal class ModuleInitializer
    {
        static bool initialized;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleInitializer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleInitializer()
        {
        }
    }
}
