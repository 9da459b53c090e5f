/*
 * The events ABCOMServer raises to COM clients (its source interface), and the handler types of
 * ABController's events.
 */
using System.Runtime.InteropServices;

namespace P360.ABController
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IABEvents
    {
        [DispId(1)]
        void OnEntlitementChanged();
        [DispId(2)]
        void OnUpdateStarted();
    }

    public delegate void ActivationEventHandler();

    public delegate void UpdateStartEventHandler();
}
