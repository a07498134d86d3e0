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
        /// Dependency property so the node can be bound from XAML templates.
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
            // The dialog edits the same node instance, so changes stay even when the dialog is
            // cancelled.
            var edit = new EditObject {EditedObject = Value, Owner = Window.GetWindow(this)};
            edit.ShowDialog();
        }
    }
}
