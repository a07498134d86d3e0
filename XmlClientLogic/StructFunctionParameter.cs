/*
 * An Array or Structure argument whose children sit under a "root" RawDataNode; setting Type also
 * sets the root's Type, so both stay in step.
 */
using XmlClient.Logic.Tree;

namespace XmlClient.Logic
{
    public class StructFunctionParameter : FunctionParameterBase
    {
        public RawDataNode Value { get; set; }

        public StructFunctionParameter()
        {
            Value = new RawDataNode {Name = "root"};
        }

        public override ElementType Type
        {
            get { return base.Type; }
            set { base.Type = value;
                Value.Type = value;
            }
        }
    }
}
