// Stand-in for XML-RPC.NET (CookComputing.XmlRpc), which no package registry here serves: the request
// writer and response reader that XmlRpcWrapper and the proxy use.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    public class XmlRpcRequest
    {
        public XmlRpcRequest(string methodName, object[] args)
        {
            MethodName = methodName;
            Args = args;
        }

        public string MethodName { get; private set; }
        public object[] Args { get; private set; }
    }

    public class XmlRpcRequestSerializer
    {
        /// <summary>
        /// Writes a methodCall in UTF-8 and leaves the stream open.
        /// </summary>
        public void SerializeRequest(Stream stream, XmlRpcRequest request)
        {
            var call = new XElement("methodCall",
                                    new XElement("methodName", request.MethodName),
                                    new XElement("params",
                                                 request.Args.Select(arg => new XElement("param", XmlRpcValue.ToXml(arg)))));
            var settings = new XmlWriterSettings {Encoding = new UTF8Encoding(false), CloseOutput = false};
            using (var writer = XmlWriter.Create(stream, settings))
            {
                new XDocument(call).Save(writer);
            }
        }
    }

    public class XmlRpcResponse
    {
        public object retVal;
    }

    public class XmlRpcResponseDeserializer
    {
        /// <summary>
        /// The value keeps the type it has on the wire; svcType is not converted to. A fault
        /// response throws XmlRpcFaultException.
        /// </summary>
        public XmlRpcResponse DeserializeResponse(Stream stream, Type svcType)
        {
            var response = XDocument.Load(stream).Root;
            var fault = response.Element("fault");
            if (fault != null)
            {
                var faultStruct = (XmlRpcStruct) XmlRpcValue.FromXml(fault.Element("value"));
                throw new XmlRpcFaultException((int) faultStruct["faultCode"], (string) faultStruct["faultString"]);
            }

            return new XmlRpcResponse {retVal = XmlRpcValue.FromXml(response.Element("params").Element("param").Element("value"))};
        }
    }

    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString)
            : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; private set; }
        public string FaultString { get; private set; }
    }

    internal static class XmlRpcValue
    {
        private const string DateFormat = "yyyyMMdd'T'HH':'mm':'ss";

        public static XElement ToXml(object value)
        {
            return new XElement("value", TypedElement(value));
        }

        private static XElement TypedElement(object value)
        {
            var invariant = CultureInfo.InvariantCulture;
            switch (value)
            {
                case int number:
                    return new XElement("i4", number.ToString(invariant));
                case long number:
                    return new XElement("i8", number.ToString(invariant));
                case bool flag:
                    return new XElement("boolean", flag ? "1" : "0");
                case string text:
                    return new XElement("string", text);
                case double number:
                    return new XElement("double", number.ToString("R", invariant));
                case DateTime date:
                    return new XElement("dateTime.iso8601", date.ToString(DateFormat, invariant));
                case byte[] bytes:
                    return new XElement("base64", Convert.ToBase64String(bytes));
                case XmlRpcStruct members:
                    return new XElement("struct",
                                        members.Keys.Cast<string>().Select(
                                            name => new XElement("member", new XElement("name", name), ToXml(members[name]))));
                case Array items:
                    return new XElement("array", new XElement("data", items.Cast<object>().Select(ToXml)));
                default:
                    throw new NotSupportedException("XML-RPC cannot carry " + (value == null ? "null" : value.GetType().FullName));
            }
        }

        public static object FromXml(XElement value)
        {
            var typed = value.Elements().FirstOrDefault();
            if (typed == null)
            {
                // A value with no type element is a string.
                return value.Value;
            }

            var text = typed.Value;
            var invariant = CultureInfo.InvariantCulture;
            switch (typed.Name.LocalName)
            {
                case "i4":
                case "int":
                    return int.Parse(text, invariant);
                case "i8":
                    return long.Parse(text, invariant);
                case "boolean":
                    return text.Trim() == "1";
                case "string":
                    return text;
                case "double":
                    return double.Parse(text, invariant);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(text.Trim(), DateFormat, invariant);
                case "base64":
                    return Convert.FromBase64String(text);
                case "nil":
                    return null;
                case "struct":
                    var members = new XmlRpcStruct();
                    foreach (var member in typed.Elements("member"))
                    {
                        members.Add(member.Element("name").Value, FromXml(member.Element("value")));
                    }
                    return members;
                case "array":
                    return TypedArray(typed.Element("data").Elements("value").Select(FromXml).ToArray());
                default:
                    throw new NotSupportedException("Unknown XML-RPC type " + typed.Name.LocalName);
            }
        }

        /// <summary>
        /// An array whose items all share one type becomes an array of that type, else object[].
        /// </summary>
        private static Array TypedArray(object[] items)
        {
            var types = items.Select(item => item == null ? null : item.GetType()).Distinct().ToList();
            if (types.Count != 1 || types[0] == null)
            {
                return items;
            }

            var typedItems = Array.CreateInstance(types[0], items.Length);
            items.CopyTo(typedItems, 0);
            return typedItems;
        }
    }
}
