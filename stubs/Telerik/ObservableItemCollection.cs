// Stand-in for Telerik UI for WPF, which no package registry here serves: the collection that holds
// the tree list's columns and child table definitions.
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public class ObservableItemCollection<T> : ObservableCollection<T>
    {
    }
}
