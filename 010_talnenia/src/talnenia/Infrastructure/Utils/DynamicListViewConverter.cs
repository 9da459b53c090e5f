/*
 * Builds a GridView for a ListView from a ListViewColumnList, one column per entry, each showing
 * the item property named by DataField under the entry's Header.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using talnenia.SDKModels;

namespace talnenia.Infrastructure.Utils
{
    public class DynamicListViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ListViewColumnList columns = value as ListViewColumnList;

            if (columns != null)
            {
                // A new GridView is built on each conversion, so a changed column list replaces
                // the whole view.
                GridView gridView = new GridView();
                foreach (ListViewColumn column in columns)
                {
                    Binding binding = new Binding(column.DataField);
                    gridView.Columns.Add(new GridViewColumn() { Header = column.Header, DisplayMemberBinding = binding });    //directly using the column, or using header will not work.
                }

                return gridView;
            }
            // Any other value, including null, returns Binding.DoNothing, which leaves the
            // target's current view in place.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
