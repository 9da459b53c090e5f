/*
 * Overwrite method choices: DOD, a custom pattern or a random pattern.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public enum WipeMethodEnum { DOD, CustomPattern, RandomPattern }
}
