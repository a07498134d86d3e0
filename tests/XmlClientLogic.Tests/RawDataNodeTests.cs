/*
 * Checks two rules of RawDataNode. CanAdd is true only while a Structure node is selected, and it
 * turns off again when the type becomes String. Every Type change raises PropertyChanged for Type
 * and then CanAdd. Children survive a change from Array to Structure but are dropped on a change
 * to Integer.
 */
using System.Collections.Generic;
using XmlClient.Logic.Tree;
using Xunit;

namespace XmlClient.Logic.Tests
{
    public class RawDataNodeTests
    {
        [Fact]
        public void CanAddOnlyForASelectedArrayOrStructNode()
        {
            var node = new RawDataNode {Type = ElementType.Structure};
            Assert.False(node.CanAdd);

            node.IsSelected = true;
            Assert.True(node.CanAdd);

            // The node is still selected here, so the type alone turns CanAdd off.
            node.Type = ElementType.String;
            Assert.False(node.CanAdd);
        }

        [Fact]
        public void ChangeToASimpleTypeDropsChildrenAndRaisesTypeAndCanAdd()
        {
            var node = new RawDataNode {Type = ElementType.Array};
            node.ChildNode.Add(new RawDataNode());
            var changed = new List<string>();
            node.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            node.Type = ElementType.Structure;
            Assert.Single(node.ChildNode);

            node.Type = ElementType.Integer;
            Assert.Empty(node.ChildNode);
            // The Array to Structure change raises the same pair of events as the drop to Integer,
            // even though it keeps the child.
            Assert.Equal(new[] {"Type", "CanAdd", "Type", "CanAdd"}, changed);
        }
    }
}
