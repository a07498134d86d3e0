/*
 * A tree node with children that a UI can bind to. It raises PropertyChanged for Type, IsSelected
 * and CanAdd. Changing Type to anything other than Array or Structure removes the node's children.
 * CanAdd is true only while the node is selected and its Type accepts children.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace XmlClient.Logic.Tree
{
    public class RawDataNode : RawDataLeaf,INotifyPropertyChanged
    {
        private bool _isSelected;

        public ObservableCollection<RawDataLeaf> ChildNode { get; set; }
        public override bool IsLeaf { get { return false; } }

        public override ElementType Type
        {
            get { return base.Type; }
            set
            {
                base.Type = value;
                // The null check is needed because the RawDataLeaf constructor sets Type through
                // this override before this class's constructor has created ChildNode.
                if (value != ElementType.Array && value != ElementType.Structure && (ChildNode!=null && ChildNode.Count > 0))
                {
                    ChildNode.Clear();
                }

                OnPropertyChanged("Type");
                // CanAdd depends on both Type and IsSelected, so both setters announce it.
                OnPropertyChanged("CanAdd");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        public bool IsEditable
        {
             // True only for Array and Structure, the types that can hold children.
             get { return FunctionParameterParser.IsNotSimple(Type); }
        }


        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); OnPropertyChanged("CanAdd"); }
        }

        public bool CanAdd
        {
            get { return _isSelected && IsEditable;}
        }

        public RawDataNode()
        {
            ChildNode = new ObservableCollection<RawDataLeaf>();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
