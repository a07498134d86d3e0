using XmlClient.Logic.Tree;

namespace XmlClient.Logic
{
    /// <summary>
    /// Base for one call argument; the parameter classes are turned into wire values by
    /// FunctionParameterParser.
    /// </summary>
    public abstract class FunctionParameterBase
    {
        public string Name { get; set; }
        public virtual ElementType Type { get; set; }
    }
}
