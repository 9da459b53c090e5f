/*
 * Declares a type whose Initialize method, instance constructor and static constructor all have
 * empty bodies. Calling Initialize runs the static constructor first, and that also does nothing.
 */
using Runtime;


namespace Initialization
{
    internal class ModuleInitializer
    {
        private static bool initialized;

        /// <summary>
        /// NoInlining stops the JIT from folding this empty method into its callers, so each call
        /// stays a real call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ModuleInitializer()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ModuleInitializer()
        {
        }
    }
}
