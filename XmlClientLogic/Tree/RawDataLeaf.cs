/*
 * A tree node without children that holds a name, a value and an ElementType; a new node starts as
 * Integer.
 */
namespace XmlClient.Logic.Tree
{
    public class RawDataLeaf 
    {
        public string Name { get; set; }
        public virtual bool IsLeaf { get { return true; }}
        public virtual ElementType Type { get; set; }
        public object Value { get; set; } 

        public RawDataLeaf()
        {
            Type = ElementType.Integer;
        }
    }
}
