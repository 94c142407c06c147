using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WellaVo.WPF
{
    /// <summary>
    /// Sorts a ListView's GridView by the column whose header was clicked; a second click on the
    /// same header reverses the direction.
    /// </summary>
    public static class GridColomnHeaderSort
    {
        public static (ListSortDirection, GridViewColumnHeader) SortGridView(object sender, RoutedEventArgs e, ListSortDirection lastDirection, GridViewColumnHeader lastHeader)
        {
            if (sender is not ListView listView || e.OriginalSource is not GridViewColumnHeader header || header.Column == null)
                return (lastDirection, lastHeader);

            // The column's binding path names the property to sort on; a column without one sorts by its header's Tag.
            var property = (header.Column.DisplayMemberBinding as Binding)?.Path?.Path ?? header.Tag as string;
            if (string.IsNullOrEmpty(property))
                return (lastDirection, lastHeader);

            var direction = header == lastHeader && lastDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            var view = CollectionViewSource.GetDefaultView(listView.ItemsSource ?? listView.Items);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(property, direction));
            view.Refresh();
            return (direction, header);
        }
    }
}
