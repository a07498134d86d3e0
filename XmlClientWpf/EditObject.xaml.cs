/*
 * Modal dialog that shows a RawDataNode in the embedded editor and reports OK as DialogResult true
 * and Cancel as false. Setting EditedObject is what loads the node into the editor.
 */
using System.Windows;
using XmlClient.Logic.Tree;

namespace XmlClientWpf
{
    /// <summary>
    /// Логика взаимодействия для EditObject.xaml
    /// </summary>
    public partial class EditObject
    {
        private RawDataNode _editedObject;

        public RawDataNode EditedObject 
        {
            get { return _editedObject; }
            set
            {
                _editedObject = value;
                // The editor receives this same instance, so its edits land on the object that
                // EditedObject returns after the dialog closes.
                _localEditor.Value = value;
            }
        }

        public EditObject()
        {
            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
