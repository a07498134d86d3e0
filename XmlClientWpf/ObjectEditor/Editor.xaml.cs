/*
 * Telerik grid editor for one root RawDataNode. Setting Value makes that node the only row source.
 * The type column offers every ElementType. Add appends a child to a selected Array or Structure
 * node. Delete finds the selected item's parent by searching down from the root and removes it
 * there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using XmlClient.Logic.Tree;

namespace XmlClientWpf.ObjectEditor
{
    /// <summary>
    /// Логика взаимодействия для Editor.xaml
    /// </summary>
    public partial class Editor : UserControl
    {
        private RawDataNode _value;

        public Editor()
        {
            InitializeComponent();
            // The type choices are built once, when the control is constructed.
            _comboboxColumn.ItemsSource = AvailableTypes;
        }

        public RawDataNode Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // Each assignment replaces the row source with a new one-item collection holding
                // only the root.
                _listView.ItemsSource = new ObservableCollection<RawDataNode>(new List<RawDataNode> {value});
            }
        }

        /// <summary>
        /// A new list is built on every read, with one entry per ElementType member; for example,
        /// Array becomes Id Array and Name "Array".
        /// </summary>
        internal static List<DisplayElementType> AvailableTypes
        {
            get
            {
                var elementTypes = ((ElementType [])(System.Enum.GetValues(typeof(ElementType))
                                                     )).ToList();

                return elementTypes.Select(
                    elementType => new DisplayElementType {Id = elementType, Name = elementType.ToString()})
                                   .ToList();
            }
        }

        private void _listView_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Copies the grid's selection changes onto each node's IsSelected flag.
            foreach (RawDataNode node in e.AddedItems)
            {
                node.IsSelected = true;
            }

            foreach (RawDataNode node in e.RemovedItems)
            {
                node.IsSelected = false;
            }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedObject = (RawDataNode)_listView.SelectedItem;
            // Only Array and Struct nodes take children; the click is ignored for other types.
            if (selectedObject != null && (selectedObject.Type == ElementType.Array || selectedObject.Type == ElementType.Structure))
            {
                // Each new child is named "item1", so repeated adds give duplicate names.
                selectedObject.ChildNode.Add(new RawDataNode() {Name = "item1"});
            }
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Removes the selected node from its parent node's ChildNode, so it is no longer sent.
            var selectedNode = (RawDataLeaf)_listView.SelectedItem;
            // If the root itself or nothing is selected, no parent is found and nothing is
            // removed.
            var parent = FindParent(_value, selectedNode);
            if (parent != null)
            {
                parent.ChildNode.Remove(selectedNode);
            }
        }

        private static RawDataNode FindParent(RawDataNode node, RawDataLeaf child)
        {
            // Direct children are checked first. The search then goes depth-first through child
            // nodes, and the first match is returned. Children that are not RawDataNode are not
            // searched.
            if (node.ChildNode.Contains(child))
            {
                return node;
            }

            return node.ChildNode.OfType<RawDataNode>().Select(childNode => FindParent(childNode, child))
                       .FirstOrDefault(parent => parent != null);
        }

        /// <summary>
        /// Pairs an ElementType with the text shown for it in the type combobox.
        /// </summary>
        internal class DisplayElementType
        {
            public ElementType Id { get; set; }
            public string Name { get; set; }
        }

    }
}
