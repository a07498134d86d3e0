/*
 * A scalar argument whose Value text is parsed according to Type.
 */
namespace XmlClient.Logic
{
    public class SimpleFunctionParameter : FunctionParameterBase
    {
        public string Value { get; set; }

    }
}
