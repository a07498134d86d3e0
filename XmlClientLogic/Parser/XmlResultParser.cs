/*
 * Turns a deserialized XML-RPC result into a display tree. Strings and value types become leaves
 * named by their ToString text, arrays become an "Array" node, and XmlRpcStruct becomes a "Struct"
 * node. Parse recurses through both containers, and any other type throws.
 */
using System;
using CookComputing.XmlRpc;
using XmlClient.Logic.Tree;

namespace XmlClient.Logic.Parser
{
    public class XmlResultParser
    {
        private RawDataLeaf ParseArray(Array array)
        {
            var rootNode = new RawDataNode {Name = "Array"};

            foreach (var item in array)
            {
                rootNode.ChildNode.Add(Parse(item));
            }

            return rootNode;
        }

        public RawDataLeaf Parse(object xmlResult)
        {
            // A null result becomes a leaf with the literal name "null" and does not throw.
            if (xmlResult == null) return new RawDataLeaf {Name = "null"};

            var type = xmlResult.GetType();

            if (type.IsValueType || type == typeof(string))
            {
                return ParseValue(xmlResult);
            }

            if (type.IsArray)
            {
                return ParseArray((Array) xmlResult);
            }

            // This is an exact type match, so a subclass of XmlRpcStruct falls through to the
            // exception.
            if (type == typeof(XmlRpcStruct))
            {
                return ParseStruct((XmlRpcStruct) xmlResult);
            }

            throw new ApplicationException(string.Format("не подерживаемый тип данных {0}", type));
        }

        private RawDataLeaf ParseStruct(XmlRpcStruct xmlResult)
        {
            var rootNode = new RawDataNode {Name = "Struct"};

            foreach (var key in xmlResult.Keys)
            {
                var item = Parse(xmlResult[key]);

                // Each child is labelled with its key, so a key "id" holding 5 shows as "id: 5".
                item.Name = key + ": " + item.Name;

                rootNode.ChildNode.Add(item);
            }

            return rootNode;
        }

        private RawDataLeaf ParseValue(object valueObject)
        {
            return new RawDataLeaf {Name = valueObject.ToString()};
        }
    }
}
