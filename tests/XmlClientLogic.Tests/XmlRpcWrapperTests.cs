/*
 * Runs XmlRpcWrapper against TestXmlRpcServer. ListMethods turns introspected signatures into
 * method infos: the first type name is the return type and the rest map to ElementType values, and
 * an unmapped name throws ArgumentException. Execute sends parameters typed from their text and
 * returns the server's answer; a fault arrives as XmlRpcFaultException. XmlResultParser turns the
 * returned struct into a RawDataNode tree.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CookComputing.XmlRpc;
using XmlClient.Logic.Parser;
using XmlClient.Logic.Tree;
using Xunit;

namespace XmlClient.Logic.Tests
{
    public class XmlRpcWrapperTests
    {
        /// <summary>
        /// The first name in each signature is the return type. "describe" then lists every
        /// parameter type name the wrapper maps, including both spellings of integer, "i4" and
        /// "int".
        /// </summary>
        private static readonly Dictionary<string, string[]> Signatures = new Dictionary<string, string[]>
            {
                {
                    "describe", new[]
                        {
                            "string", "i4", "int", "i8", "boolean", "string", "double", "dateTime.iso8601", "base64",
                            "struct", "array"
                        }
                },
                {"echo", new[] {"struct", "i4", "boolean", "double", "string", "dateTime.iso8601"}}
            };

        [Fact]
        public void ListMethodsReadsNamesTypesReturnTypeAndHelp()
        {
            using (var server = new TestXmlRpcServer(Signatures))
            {
                var methods = new XmlRpcWrapper(server.Url).ListMethods();

                Assert.Equal(new[] {"describe", "echo"}, methods.Select(method => method.Name));
                // Ten parameter types result: i4 and int both become Integer, dateTime.iso8601
                // becomes Date and base64 becomes File.
                Assert.Equal(new[]
                    {
                        ElementType.Integer, ElementType.Integer, ElementType.Long, ElementType.Boolean,
                        ElementType.String, ElementType.Double, ElementType.Date, ElementType.File,
                        ElementType.Structure, ElementType.Array
                    }, methods[0].Parameters);
                // The return type is kept as its wire name rather than mapped.
                Assert.Equal("string", methods[0].ReturnTypeName);
                Assert.Equal("Help for describe", methods[0].Help);
            }
        }

        [Fact]
        public void ListMethodsThrowsOnAnUnknownTypeName()
        {
            // "nil" is a parameter type name that ListMethods has no mapping for.
            var signatures = new Dictionary<string, string[]> {{"odd", new[] {"string", "nil"}}};
            using (var server = new TestXmlRpcServer(signatures))
            {
                Assert.Throws<System.ArgumentException>(() => new XmlRpcWrapper(server.Url).ListMethods());
            }
        }

        [Fact]
        public void ExecuteSendsTypedParametersAndReturnsTheAnswer()
        {
            // The texts below, such as "2.5", are read in the invariant culture, where a dot is
            // the decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            using (var server = new TestXmlRpcServer(Signatures))
            {
                var wrapper = new XmlRpcWrapper(server.Url);
                // The echo signature gives five simple parameters, one for each text in values, in
                // signature order.
                var method = XmlMethod.Create(wrapper.ListMethods().Single(info => info.Name == "echo"));
                var values = new[] {"5", "true", "2.5", "text", "2026-12-13T10:30:00"};
                for (var i = 0; i < values.Length; i++)
                {
                    ((SimpleFunctionParameter) method.Parameter[i]).Value = values[i];
                }

                // The server echoes each value element it received, so the params member comes
                // back with wire types. For example, "5" sent as i4 returns as int 5, and "2.5"
                // returns as double 2.5.
                var answer = (XmlRpcStruct) wrapper.Execute(method);

                Assert.Equal("echo", answer["method"]);
                // The items have mixed types, so the array stays object[] and compares item by
                // item.
                Assert.Equal(new object[] {5, true, 2.5, "text", new System.DateTime(2026, 12, 13, 10, 30, 0)},
                             answer["params"]);
            }
        }

        [Fact]
        public void ExecuteThrowsTheServersFault()
        {
            using (var server = new TestXmlRpcServer(Signatures))
            {
                var fault = Assert.Throws<XmlRpcFaultException>(
                    () => new XmlRpcWrapper(server.Url).Execute("fail", new object[0]));

                Assert.Equal(4, fault.FaultCode);
                Assert.Equal("Too many parameters", fault.FaultString);
            }
        }

        [Fact]
        public void ResultParserNamesStructMembersKeyColonValue()
        {
            using (var server = new TestXmlRpcServer(Signatures))
            {
                // Two ints go out as i4 values and come back inside the params member of the
                // echoed struct.
                var answer = new XmlRpcWrapper(server.Url).Execute("echo", new object[] {1, 2});

                var root = (RawDataNode) new XmlResultParser().Parse(answer);

                // The root is named after its type. Members are named "key: value", where a nested
                // array shows as "Array" and nil shows as "null". Array items are named by their
                // values.
                Assert.Equal("Struct", root.Name);
                Assert.Equal(new[] {"method: echo", "params: Array", "nothing: null"},
                             root.ChildNode.Select(node => node.Name));
                Assert.Equal(new[] {"1", "2"}, ((RawDataNode) root.ChildNode[1]).ChildNode.Select(node => node.Name));
            }
        }
    }
}
