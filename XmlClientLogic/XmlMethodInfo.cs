/*
 * Holds the name, return type, parameter types and help text found for one remote method by
 * introspection.
 */
using System.Collections.Generic;
using System.Linq;
using Tree=XmlClient.Logic.Tree;

namespace XmlClient.Logic
{
    public class XmlMethodInfo
    {
        public string Name { get; set; }
        public string ReturnTypeName { get; set; }
        
        public List<Tree.ElementType> Parameters { get; set; }

        public string ParametersString
        {
            get
            {
                // Aggregate without a seed throws on an empty sequence, so that case returns
                // early; [Integer, String] gives "Integer, String".
                if (Parameters.Count == 0) return string.Empty;

                return Parameters.Select(type => type.ToString()).Aggregate((s, s1) => s + ", " + s1);
            }
        }

        public string Help { get; set; }
    }
}
