/*
 * Tests XmlMethod.Create and GetParameters on a method named "m" built from a list of parameter
 * types. Create names the parameters parameter1, parameter2 and so on, in order. A simple type
 * gets a SimpleFunctionParameter holding text, while Structure and Array get a
 * StructFunctionParameter whose root RawDataNode carries the type. GetParameters turns that text,
 * file paths and node trees into the values that are sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CookComputing.XmlRpc;
using XmlClient.Logic.Tree;
using Xunit;

namespace XmlClient.Logic.Tests
{
    public class XmlMethodTests
    {
        /// <summary>
        /// Builds the method from type list alone; the name "m" plays no part in the checks.
        /// </summary>
        private static XmlMethod Create(params ElementType[] types)
        {
            return XmlMethod.Create(new XmlMethodInfo {Name = "m", Parameters = types.ToList()});
        }

        [Fact]
        public void CreateNamesParametersInOrderAndPicksTheirClassByType()
        {
            var method = Create(ElementType.Integer, ElementType.Structure, ElementType.Array);

            Assert.Equal(new[] {"parameter1", "parameter2", "parameter3"}, method.Parameter.Select(p => p.Name));
            Assert.IsType<SimpleFunctionParameter>(method.Parameter[0]);
            Assert.IsType<StructFunctionParameter>(method.Parameter[1]);
            // Array is held like Structure; only the root node's Type tells the two apart.
            Assert.Equal(ElementType.Array, ((StructFunctionParameter) method.Parameter[2]).Value.Type);
        }

        [Fact]
        public void GetParametersConvertsTextTreesAndFiles()
        {
            var method = Create(ElementType.Integer, ElementType.File, ElementType.Structure, ElementType.Array);
            var file = Path.GetTempFileName();
            // The bytes 1, 2, 3 encode in base64 as "AQID", the value checked below.
            File.WriteAllBytes(file, new byte[] {1, 2, 3});
            ((SimpleFunctionParameter) method.Parameter[0]).Value = "42";
            ((SimpleFunctionParameter) method.Parameter[1]).Value = file;
            var structure = ((StructFunctionParameter) method.Parameter[2]).Value;
            structure.ChildNode.Add(new RawDataNode {Name = "id", Type = ElementType.Integer, Value = "7"});
            var tags = new RawDataNode {Name = "tags", Type = ElementType.Array};
            tags.ChildNode.Add(new RawDataNode {Name = "item1", Type = ElementType.String, Value = "a"});
            structure.ChildNode.Add(tags);
            ((StructFunctionParameter) method.Parameter[3]).Value.ChildNode.Add(
                new RawDataNode {Name = "item1", Type = ElementType.Boolean, Value = "true"});

            // GetParameters reads the file, so the file can only be deleted after this call.
            var values = method.GetParameters();
            File.Delete(file);

            Assert.Equal(42, values[0]);
            // The File parameter arrives as the base64 text of the file's content, not as its path
            // or a byte array.
            Assert.Equal("AQID", values[1]);
            var members = Assert.IsType<XmlRpcStruct>(values[2]);
            // Members keep the order in which the child nodes were added.
            Assert.Equal(new object[] {"id", "tags"}, members.Keys.Cast<object>());
            Assert.Equal(7, members["id"]);
            // An Array node becomes an array of its children's values; child names such as item1
            // are dropped.
            Assert.Equal(new object[] {"a"}, members["tags"]);
            Assert.Equal(new object[] {true}, values[3]);
        }

        [Fact]
        public void GetParametersThrowsOnTextThatIsNotANumber()
        {
            var method = Create(ElementType.Integer);
            ((SimpleFunctionParameter) method.Parameter[0]).Value = "abc";

            // Text that does not parse for an Integer parameter throws FormatException here,
            // before anything is sent.
            Assert.Throws<FormatException>(() => method.GetParameters());
        }
    }
}
