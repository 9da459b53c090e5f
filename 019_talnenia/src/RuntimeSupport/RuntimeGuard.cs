/*
 * RuntimeGuard's Initialize method, instance constructor and static constructor all have empty
 * bodies and are marked NoInlining, so each call stays a real call and is not folded into its
 * caller; the initialized flag starts false.
 */
namespace RuntimeSupport
{
    internal class RuntimeGuard
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RuntimeGuard()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static RuntimeGuard()
        {
        }

        private static bool initialized = false;
    }
}
