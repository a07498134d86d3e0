/*
 * Builds an editable description of one remote method from XmlMethodInfo. Each declared parameter
 * type becomes a Simple or Struct argument. GetParameters converts those arguments, in declaration
 * order, into the object array that XmlRpcWrapper.Execute sends.
 */
using System.Collections.Generic;
using System.Linq;

namespace XmlClient.Logic
{
    public class XmlMethod
    {
        public static XmlMethod Create(XmlMethodInfo methodInfo)
        {
            return new XmlMethod
                {
                    Parameter = ParseParameters(methodInfo),
                    Name = methodInfo.Name,
                    ReturnType = methodInfo.ReturnTypeName,
                    Help = methodInfo.Help
                };
        }


        public List<FunctionParameterBase> Parameter { get; private set; }
        public string Name { get; private set; }
        public string ReturnType { get; private set; }
        public string Help { get; private set; }

        /// <summary>
        /// Instances come only from Create or subclasses.
        /// </summary>
        protected XmlMethod()
        {

        }

        protected static List<FunctionParameterBase> ParseParameters(XmlMethodInfo item)
        {
            var list = new List<FunctionParameterBase>();
            // Names are numbered from 1, so three parameters become parameter1, parameter2 and
            // parameter3.
            var count = 1;
            item.Parameters.ForEach(parameter =>
                {
                    FunctionParameterBase newParameter = (FunctionParameterParser.IsNotSimple(parameter))
                        ? (FunctionParameterBase) new StructFunctionParameter()
                        : new SimpleFunctionParameter();

                    newParameter.Name = string.Format("parameter{0}", count);
                    // For a StructFunctionParameter this also sets the root node's Type, which
                    // decides whether it is built as an array or a struct.
                    newParameter.Type = parameter;   

                    list.Add(newParameter);
                    count++;
                });
         
            return list;
        }

        public void Execute()
        {
            
        }

        public object[] GetParameters()
        {
            var parser = new FunctionParameterParser();

           // Positions are kept, so the list order is the call's argument order; a parse failure
           // in any argument aborts the whole conversion.
           return Parameter.Select(parser.PrepareParameterForExecute).ToArray();
        }
    }
}
