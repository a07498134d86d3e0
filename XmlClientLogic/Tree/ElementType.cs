/*
 * Value kinds for arguments and tree nodes; only Array and Structure have children.
 */
namespace XmlClient.Logic.Tree
{
    public enum ElementType
    {
        Boolean, Integer, Byte, Long,
        Double, Date,
        String, Array,Structure, File
    }
}
