/*
 * Declares an internal class with empty constructors and an empty Touch method, with the missing
 * XML comment warning 1591 turned off around it.
 */
#pragma warning disable 1591

namespace ActiveCare
{
    
    
    internal class ActiveCareInit
    {
        
        private static bool initialized;
        
        /// <summary>
        /// Calling Touch first runs the static constructor if it has not run yet, and NoInlining
        /// keeps the call as a real method call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Touch()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ActiveCareInit()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ActiveCareInit()
        {
        }
    }
}

#pragma warning restore 1591
