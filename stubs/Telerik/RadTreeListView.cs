// Stand-in for Telerik UI for WPF, which no package registry here serves: a plain tree list built on
// WPF's own TreeView, with only what XmlClient's object editor uses. Each row shows one cell a column.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Telerik.Windows.Data;
using GridViewColumn = Telerik.Windows.Controls.GridView.GridViewColumn;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]

namespace Telerik.Windows.Controls
{
    public class RadTreeListView : TreeView
    {
        public RadTreeListView()
        {
            ChildTableDefinitions = new ObservableItemCollection<TreeListViewTableDefinition>();
            Columns = new ObservableItemCollection<GridViewColumn>();
        }

        /// <summary>
        /// The stand-in never generates columns; only those in Columns are shown.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }

        public ObservableItemCollection<TreeListViewTableDefinition> ChildTableDefinitions { get; }

        public ObservableItemCollection<GridViewColumn> Columns { get; }

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        /// <summary>
        /// Once XAML has set the columns and child table, every row (at every depth) gets a
        /// template with one cell a column, whose children come from the child table's binding.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (var column in Columns)
            {
                row.AppendChild(column.CreateCell());
            }

            var template = new HierarchicalDataTemplate {VisualTree = row};
            if (ChildTableDefinitions.Count > 0)
            {
                template.ItemsSource = BindingOperations.GetBindingBase(
                    ChildTableDefinitions[0], TreeListViewTableDefinition.ItemsSourceProperty);
            }
            ItemTemplate = template;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangeEventArgs(AsList(e.OldValue), AsList(e.NewValue)));
            }
        }

        private static IList AsList(object item)
        {
            return item == null ? new object[0] : new[] {item};
        }
    }

    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    /// <summary>
    /// Names the children of each row. ItemsSource holds the binding written in XAML, which the
    /// tree list applies to every row.
    /// </summary>
    public class TreeListViewTableDefinition : DependencyObject
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(TreeListViewTableDefinition));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }

    public class RadButton : Button
    {
    }
}
