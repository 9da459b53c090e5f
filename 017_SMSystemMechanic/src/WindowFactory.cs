/*
 * Opens the ActiveCare toaster: a window on the shared ActiveCareToasterViewModel that appears and
 * hides as the pass publishes ActiveCareShowEvent and ActiveCareHideEvent (from its worker thread).
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using talnenia.Infrastructure;

namespace SM.SystemMechanic
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowFactory : IWindowFactory
    {
        private readonly ActiveCareToasterViewModel toasterViewModel;
        private ActiveCareToasterWindow window;

        [ImportingConstructor]
        public WindowFactory(ActiveCareToasterViewModel toasterViewModel)
        {
            this.toasterViewModel = toasterViewModel;
        }

        public void ShowActiveCareWindow(IEventAggregator eventAggregator)
        {
            window = new ActiveCareToasterWindow { DataContext = toasterViewModel };
            eventAggregator.GetEvent<ActiveCareShowEvent>().Subscribe(ShowWindow);
            eventAggregator.GetEvent<ActiveCareHideEvent>().Subscribe(HideWindow);
        }

        private void ShowWindow(int id)
        {
            window.Dispatcher.BeginInvoke((Action)window.Show);
        }

        private void HideWindow(int id)
        {
            window.Dispatcher.BeginInvoke((Action)window.Hide);
        }
    }
}
