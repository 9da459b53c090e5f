/*
 * Subclasses LockBoxFactoryV3 without adding members. Its constructor only calls
 * RuntimeGuard.Initialize, which runs after the base constructor.
 */
using ProtectionRuntime;
using talnenia.EntitlementDefinitions;

namespace talnenia.Controller
{
	public class LockBoxFactoryA : LockBoxFactoryV3
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LockBoxFactoryA()
		{
			RuntimeGuard.Initialize();
		}
	}
}
