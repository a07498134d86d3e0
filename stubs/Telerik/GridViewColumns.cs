// Stand-in for Telerik UI for WPF, which no package registry here serves: the columns of the tree
// list, each of which makes one cell of a row from WPF's own controls.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// A column whose cell shows the row's item through CellTemplate.
    /// </summary>
    public class GridViewColumn : DependencyObject
    {
        public DataTemplate CellTemplate { get; set; }

        internal virtual FrameworkElementFactory CreateCell()
        {
            var cell = new FrameworkElementFactory(typeof(ContentPresenter));
            cell.SetBinding(ContentPresenter.ContentProperty, new Binding());
            cell.SetValue(ContentPresenter.ContentTemplateProperty, CellTemplate);
            return cell;
        }
    }

    /// <summary>
    /// A column whose cell edits, in a text box, the member that the binding written in XAML names.
    /// </summary>
    public class GridViewDataColumn : GridViewColumn
    {
        public static readonly DependencyProperty DataMemberBindingProperty = DependencyProperty.Register(
            "DataMemberBinding", typeof(BindingBase), typeof(GridViewDataColumn));

        /// <summary>
        /// The binding written in XAML, which each row's cell applies to its item.
        /// </summary>
        public BindingBase DataMemberBinding
        {
            get { return BindingOperations.GetBindingBase(this, DataMemberBindingProperty); }
            set { BindingOperations.SetBinding(this, DataMemberBindingProperty, value); }
        }

        internal override FrameworkElementFactory CreateCell()
        {
            var cell = new FrameworkElementFactory(typeof(TextBox));
            cell.SetValue(FrameworkElement.MinWidthProperty, 100.0);
            cell.SetBinding(TextBox.TextProperty, DataMemberBinding);
            return cell;
        }
    }

    /// <summary>
    /// A column whose cell picks the bound member's value from ItemsSource in a combo box.
    /// </summary>
    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(GridViewComboBoxColumn));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string SelectedValueMemberPath { get; set; }

        public string DisplayMemberPath { get; set; }

        internal override FrameworkElementFactory CreateCell()
        {
            var cell = new FrameworkElementFactory(typeof(ComboBox));
            cell.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource") {Source = this});
            cell.SetValue(Selector.SelectedValuePathProperty, SelectedValueMemberPath);
            cell.SetValue(ItemsControl.DisplayMemberPathProperty, DisplayMemberPath);
            cell.SetBinding(Selector.SelectedValueProperty, DataMemberBinding);
            return cell;
        }
    }
}
