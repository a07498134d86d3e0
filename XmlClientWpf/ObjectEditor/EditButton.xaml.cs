/*
 * Button that opens the EditObject dialog for the node in its Value dependency property. The
 * dialog works on a deep copy, and on OK the copy's type, name, value and child list are assigned
 * back onto the original node instance rather than replacing it.
 */
using System.Windows;
using System.Windows.Controls;
using XmlClient.Logic.Tree;

namespace XmlClientWpf.ObjectEditor
{
    /// <summary>
    /// Логика взаимодействия для EditButton.xaml
    /// </summary>
    public partial class EditButton : UserControl
    {
        /// <summary>
        /// Registered without metadata, so Value has no default and must be bound before the button
        /// is clicked.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof (RawDataNode), typeof (EditButton));

        public EditButton()
        {
            InitializeComponent();
        }

        public RawDataNode Value
        {
            get { return (RawDataNode)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits a copy, which is written back to the node only when OK is pressed.
            var edit = new EditObject {EditedObject = Copy(Value), Owner = Window.GetWindow(this)};
            if (edit.ShowDialog() == true)
            {
                Value.Type = edit.EditedObject.Type;
                Value.Name = edit.EditedObject.Name;
                Value.Value = edit.EditedObject.Value;
                // The original takes the copy's child list object itself; nothing is merged into
                // its old list.
                Value.ChildNode = edit.EditedObject.ChildNode;
            }
        }

        /// <summary>
        /// Only the child tree is duplicated level by level, each copy getting its own ChildNode
        /// list. Name, Type and Value are assigned directly from the source.
        /// </summary>
        private static RawDataNode Copy(RawDataNode node)
        {
            var copy = new RawDataNode {Name = node.Name, Type = node.Type, Value = node.Value};
            foreach (RawDataNode child in node.ChildNode)
            {
                copy.ChildNode.Add(Copy(child));
            }
            return copy;
        }
    }
}
