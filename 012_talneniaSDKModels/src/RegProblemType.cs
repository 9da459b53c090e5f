using System;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Type of problem with the registry
    /// </summary>
    public enum RegProblemType
    {
        /// <summary>
        /// The key associated with an issue is invalid
        /// </summary>
        InvalidKey,
        /// <summary>
        /// The value associated with the key is invalid
        /// </summary>
        InvalidValue
    } 
}
