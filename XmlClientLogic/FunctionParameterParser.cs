/*
 * Turns the call arguments into the values passed to the XML-RPC request. Simple arguments have
 * their text parsed according to their ElementType. Tree arguments are walked recursively:
 * Structure nodes become XmlRpcStruct keyed by child Name, Array nodes become object[] in child
 * order, and any leaf inside either is parsed like a simple argument. IsNotSimple decides which
 * branch each node takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CookComputing.XmlRpc;
using XmlClient.Logic.Tree;

namespace XmlClient.Logic
{
    public class FunctionParameterParser
    {
        public object PrepareParameterForExecute(FunctionParameterBase parameter)
        {
            var simpleFunctionParameter = parameter as SimpleFunctionParameter;
            if (simpleFunctionParameter != null)
            {
                // Apart from String, the parse calls throw on null or malformed text, and the
                // exception is passed on to the caller.
                return ParseValue(parameter.Type, simpleFunctionParameter.Value);
            }

            var structParameter = parameter as StructFunctionParameter;
            if (structParameter != null)
            {
                return ParseStructured(structParameter.Value, parameter.Type);
            }

            // Any other subclass of FunctionParameterBase gets an ApplicationException.
            throw new ApplicationException("Неизвестный тип параметра " + parameter.GetType().FullName);
        }

        private object ParseValue(ElementType typeName, string value)
        {
            switch (typeName)
            {
                case ElementType.Integer:
                    return Int32.Parse(value);
                case ElementType.Long:
                    return Int64.Parse(value);
                case ElementType.Boolean:
                    return Boolean.Parse(value);
                case ElementType.String:
                    // A null string is sent as an empty string and not as a missing value.
                    return value ?? string.Empty;
                case ElementType.Double:
                    return Double.Parse(value);
                case ElementType.Date:
                    return DateTime.Parse(value);
                case ElementType.File:
                    // Here the value is a file path: the file's bytes are read at call time and
                    // sent as a Base64 string.
                    return Convert.ToBase64String(File.ReadAllBytes(value));

                default:
                    throw new ArgumentException(string.Format("Попытка разрешить неизвестный тип {0}", typeName),
                                                "typeName");
            }
        }

        protected object ParseStructured(RawDataNode rootNode, ElementType type)
        {
            if (type == ElementType.Array)
            {
                return ParseArray(rootNode);
            }

            // Every type except Array goes down the struct path, so callers pass only Array or
            // Structure.
            return ParseStruct(rootNode);
        }

        private object ParseStruct(RawDataNode rootNode)
        {
            var result = new XmlRpcStruct();
            foreach (RawDataNode node in rootNode.ChildNode)
            {
                // Leaf values are cast to string, so tree leaves must hold their value as text.
                // For example, a child named "id" of type Integer with Value "5" becomes the entry
                // id = 5.
                result.Add(node.Name, IsNotSimple(node.Type)
                                          ? ParseStructured(node, node.Type)
                                          : ParseValue(node.Type, (string) node.Value));
            }
            return result;
        }

        private object ParseArray(RawDataNode rootNode)
        {
            var result = new List<object>();


            foreach (RawDataNode node in rootNode.ChildNode)
            {
                result.Add(IsNotSimple(node.Type)
                               ? ParseStructured(node, node.Type)
                               : ParseValue(node.Type, (string) node.Value));
            }

            // Child names are ignored here; only the order of the children counts.
            return result.ToArray();
        }

        /// <summary>
        /// Shared with RawDataNode.IsEditable and XmlMethod, so changing it also changes which
        /// nodes accept children.
        /// </summary>
        internal static bool IsNotSimple(ElementType type)
        {
            switch (type)
            {
                case ElementType.Array:
                case ElementType.Structure:
                    return true;
                default:
                    return false;
            }
        }
    }
}
