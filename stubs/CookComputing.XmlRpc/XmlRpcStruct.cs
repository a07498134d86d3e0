// Stand-in for XML-RPC.NET (CookComputing.XmlRpc), which no package registry here serves. It holds
// only the members that XmlClient calls, written from those calls, and does real XML-RPC over HTTP.
using System.Collections.Specialized;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// An XML-RPC struct: members keep the order they were added in, and Add throws on a duplicate
    /// name.
    /// </summary>
    public class XmlRpcStruct : OrderedDictionary
    {
    }
}
