/*
 * Condition grades for recovered files, with Unknown for an ungraded file, plus a callback for
 * each SRFileFound.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public enum SRFileCondition { Poor, Moderate, Good, Unknown }
    public delegate void SRFileFoundEventHandler(SRFileFound e);
}
