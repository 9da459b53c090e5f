using System;
using System.Collections.ObjectModel;
using System.Linq;
using talnenia.Common;

namespace talnenia.SDKModels
{
    public sealed class ProblemItemList : ObservableCollection<BaseProblemItem>
    {        
        private SortDirection _sortingDirection;
        public SortDirection SortingDirection
        {
            get { return _sortingDirection; }
            set { _sortingDirection = value; }
        }

        public ProblemItemList()
            : base()
        {
            _sortingDirection = SortDirection.Descending;
        }

        /// <summary>
        /// Sorts diagnostic data.
        /// </summary>
        /// <returns>Sorted list</returns>
        public ObservableCollection<BaseProblemItem> SortData<BaseProblemItem, TKey>(ObservableCollection<BaseProblemItem> source, Func<BaseProblemItem, TKey> keySelector)
        {
            ObservableCollection<BaseProblemItem> selectedOBservableCollection = new ObservableCollection<BaseProblemItem>();
            switch (SortingDirection)
            {
                case SortDirection.Ascending:
                    foreach (var item in source.OrderBy(keySelector).ToList())
                    {
                        selectedOBservableCollection.Add(item);
                    }
                    break;
                case SortDirection.Descending:
                    foreach (var item in source.OrderByDescending(keySelector).ToList())
                    {
                        selectedOBservableCollection.Add(item);
                    }
                    break;

            }

            return selectedOBservableCollection;

        }
        
    }
}
