/*
 * Talks to one XML-RPC endpoint. ListMethods uses the server's introspection calls through Proxy
 * to describe each method. Execute serializes a request into memory, logs it when tracing is on,
 * and posts it through Executor. It then deserializes the reply into an untyped object. Executor
 * is a public field, so another IExecutor can replace the HTTP transport; ListMethods does not use
 * Executor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CookComputing.XmlRpc;
using NLog;

namespace XmlClient.Logic
{
    public class XmlRpcWrapper
    {
        private static Logger _logger = LogManager.GetLogger("XmlRpcWrapper");
        public IXmlRpcProxy Proxy = (IXmlRpcProxy)XmlRpcProxyGen.Create(typeof(IXmlRpcProxy));
        private readonly string _url;


        public IExecutor Executor = new WebExecutor();
       

        public XmlRpcWrapper(string url)
        {
            _url = url;
        }

        public IList<XmlMethodInfo> ListMethods()
        {
            // Only the introspection calls go through Proxy; Execute posts to _url through
            // Executor.
            Proxy.Url = _url;
            
            var methods = Proxy.SystemListMethods();

            var methodsinfo = new List<XmlMethodInfo>();

            foreach (var method in methods)
            {
                // Two more round trips are made for each method, so listing costs 1 + 2×N calls.
                var methodSignature = Proxy.SystemMethodSignature(method);
                var methodHelp = Proxy.SystemMethodHelp(method);

                // Only the first signature is used. Its first entry is the return type and the
                // rest are parameter types, so ["string","int","struct"] gives return "string" and
                // parameters [Integer, Structure].
                var signature = (string[])methodSignature[0];

                methodsinfo.Add(new XmlMethodInfo
                {
                    Name = method,

                    Parameters = signature.Skip(1).Select(MapType).ToList(),

                    ReturnTypeName = signature[0],

                    Help = methodHelp
                });
            }

            return methodsinfo;
        }


        private Tree.ElementType MapType(string type)
        {
            // The match ignores case, so "I4" maps like "i4". An unlisted type name throws here
            // and aborts the whole ListMethods call.
            switch (type.ToLower())
            {
                case "int":
                case "i4":
                case "integer":
                    return Tree.ElementType.Integer;
                case "i8":
                    return Tree.ElementType.Long;

                case "boolean":
                    return Tree.ElementType.Boolean;

                case "string":
                    return Tree.ElementType.String;

                case "double":
                    return Tree.ElementType.Double;

                case "datetime.iso8601":
                    return Tree.ElementType.Date;

                case "base64":
                    return Tree.ElementType.File;

                case "struct":
                    return Tree.ElementType.Structure;

                case "array":
                    return Tree.ElementType.Array;

                default:
                    throw new ArgumentException(string.Format("Попытка разрешить неизвестный тип {0}", type), type);
            }
        }

        public object Execute(string method, object[] parameters)
        {
            var request = new XmlRpcRequest(method, parameters);

            var serializer = new XmlRpcRequestSerializer();

            using (var stream = new MemoryStream())
            {
                serializer.SerializeRequest(stream, request);

                if (_logger.IsTraceEnabled)
                {
                    // The stream is rewound so that the serialized request can be read back for
                    // the log.
                    stream.Position = 0;
                    var streamReader = new StreamReader(stream);
                    _logger.Trace(streamReader.ReadToEnd);
                }

                // After serializing or logging, the position sits at the end; without this rewind
                // Executor would copy an empty body.
                stream.Position = 0;
                
                using (var webStream = Executor.Run(_url, stream))
                {
            
                    var deserializer = new XmlRpcResponseDeserializer();
                    // Passing Object lets the deserializer return whatever type the reply holds,
                    // such as a primitive, an array or an XmlRpcStruct, which
                    // XmlResultParser.Parse can turn into a tree.
                    var response = deserializer.DeserializeResponse(webStream, typeof (Object));

                    return response.retVal;
                }
            }
        }

        public object Execute(XmlMethod xmlMethod)
        {
           return  Execute(xmlMethod.Name, xmlMethod.GetParameters());
        }
    }
}
