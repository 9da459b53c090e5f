/*
 * A one-method contract for showing the active care window, which receives a Prism event
 * aggregator.
 */
using Microsoft.Practices.Prism.Events;

namespace SM.SystemMechanic
{
    public interface IWindowFactory
    {
        void ShowActiveCareWindow(IEventAggregator eventAggregator);
    }
}
