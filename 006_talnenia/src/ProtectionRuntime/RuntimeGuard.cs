/*
 * Declares a static initialized flag and an Initialize method whose body is empty.
 */
namespace ProtectionRuntime
{
    using System.Runtime.CompilerServices;
    using System.Security;

    internal class RuntimeGuard
    {
        private static bool initialized;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
    }
}
