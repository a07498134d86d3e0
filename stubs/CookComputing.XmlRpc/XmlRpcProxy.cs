// Stand-in for XML-RPC.NET (CookComputing.XmlRpc), which no package registry here serves: the
// introspection proxy that XmlRpcWrapper creates. It POSTs each call as text/xml to Url.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace CookComputing.XmlRpc
{
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
        string[] SystemListMethods();
        object[] SystemMethodSignature(string methodName);
        string SystemMethodHelp(string methodName);
    }

    public static class XmlRpcProxyGen
    {
        public static object Create(Type proxyType)
        {
            // This stub throws NotSupportedException for any type other than IXmlRpcProxy.
            // XML-RPC.NET instead generates a proxy for whatever interface type it is given.
            if (proxyType != typeof(IXmlRpcProxy))
            {
                throw new NotSupportedException("Only IXmlRpcProxy is served: " + proxyType.FullName);
            }
            return new XmlRpcIntrospectionProxy();
        }
    }

    internal class XmlRpcIntrospectionProxy : IXmlRpcProxy
    {
        public string Url { get; set; }

        public string[] SystemListMethods()
        {
            return ((Array) Invoke("system.listMethods")).Cast<string>().ToArray();
        }

        public object[] SystemMethodSignature(string methodName)
        {
            return ((Array) Invoke("system.methodSignature", methodName)).Cast<object>().ToArray();
        }

        public string SystemMethodHelp(string methodName)
        {
            return (string) Invoke("system.methodHelp", methodName);
        }

        private object Invoke(string methodName, params object[] args)
        {
            var request = WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml";
            using (var requestStream = request.GetRequestStream())
            {
                new XmlRpcRequestSerializer().SerializeRequest(requestStream, new XmlRpcRequest(methodName, args));
            }

            using (var response = request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            {
                return new XmlRpcResponseDeserializer().DeserializeResponse(responseStream, typeof(object)).retVal;
            }
        }
    }
}
