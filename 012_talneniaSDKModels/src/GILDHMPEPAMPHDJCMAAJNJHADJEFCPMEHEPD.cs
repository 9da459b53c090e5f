/*
 * Callback signature that hands a completed BitmapComplete value to its subscriber.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void BitmapCompleteEventHandler(BitmapComplete e);
}
