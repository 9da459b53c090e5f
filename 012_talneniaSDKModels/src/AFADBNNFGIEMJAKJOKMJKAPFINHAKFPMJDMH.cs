/*
 * Callback signature that hands each BitmapUpdate value to its subscriber as it arrives.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public delegate void BitmapUpdateEventHandler(BitmapUpdate e);
}
