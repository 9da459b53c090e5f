/*
 * Void callback signature that passes no data to its handlers.
 */
namespace talnenia.Controller.EntitlementLib
{
    public delegate void NetSocketEvent();
}
