/*
 * Holds one startup category's display state for WPF binding. The name, the empty flag and the
 * item collection notify listeners through Prism's NotificationObject, while the native category
 * object is only stored. The constructor starts with an empty name and an empty, non-null
 * collection.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class TCategory : NotificationObject
    {
        public string DisplayName
        {
            get => displayName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                displayName = value;
                // The lambda form lets Prism take the property name from the expression, and it
                // fires even when the value is unchanged.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        string displayName;

        public bool IsNoItemAvailable
        {
            get => isNoItemAvailable;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isNoItemAvailable = value;
                RaisePropertyChanged(() => IsNoItemAvailable);
            }
        }

        bool isNoItemAvailable;

        /// <summary>
        /// This setter raises no change notification, so bindings on Category do not refresh when
        /// it is replaced.
        /// </summary>
        public TUDCategory Category
        {
            get => udCategory; 
            [MethodImpl(MethodImplOptions.NoInlining)] 
            set => udCategory = value;
        }

        TUDCategory udCategory;

        public ObservableCollection<StartupItemBase> Items
        {
            get => items; 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                items = value;
                // This fires only when the collection is replaced; adding or removing entries is
                // reported by ObservableCollection's own events.
                RaisePropertyChanged(() => Items);
            }
        }

        ObservableCollection<StartupItemBase> items;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TCategory(TUDCategory category)
        {
            // Writing the field directly sets the starting value without raising a notification.
            displayName = "";
            Category =  category;
            Items = new ObservableCollection<StartupItemBase>();
        }
    }
}
