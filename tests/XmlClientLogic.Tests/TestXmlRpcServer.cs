/*
 * Serves XML-RPC over HttpListener on a free loopback port. The constructor picks the port and
 * starts a background loop, Serve, which reads each request, parses its methodName and param
 * values, and writes back the string that Answer builds. Answer assembles its replies by hand from
 * the small Text, Array and Result builders. Dispose closes the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace XmlClient.Logic.Tests
{
    /// <summary>
    /// An XML-RPC endpoint on 127.0.0.1 for the tests. It answers the introspection calls from the
    /// signatures it is given, "fail" with a fault, and any other method with a struct holding the
    /// method's name, the parameter values it received and a nil.
    /// </summary>
    internal sealed class TestXmlRpcServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string[]> _signatures;

        public TestXmlRpcServer(Dictionary<string, string[]> signatures)
        {
            _signatures = signatures;
            // Binding to port 0 lets the operating system choose a free port. The port is read
            // back and released so the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            // The prefix covers every path on the port, so the /RPC2 path in Url is never checked.
            Url = "http://127.0.0.1:" + port + "/RPC2";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            // Serve is started on the thread pool and not awaited. Requests that arrive before it
            // first waits stay queued by the started listener.
            Task.Run(Serve);
        }

        public string Url { get; private set; }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    // After Dispose closes the listener, this await throws, which is how the loop
                    // ends.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }

                var call = XDocument.Load(context.Request.InputStream).Root;
                // Each value element is kept as raw XML, not converted, so the default answer can
                // echo it back with its type element intact.
                var args = call.Element("params").Elements("param").Select(param => param.Element("value")).ToList();
                var body = Encoding.UTF8.GetBytes(Answer(call.Element("methodName").Value, args));
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Answer(string method, List<XElement> args)
        {
            switch (method)
            {
                case "system.listMethods":
                    return Result(Array(_signatures.Keys.Select(Text)));
                case "system.methodSignature":
                    // args[0].Value is the text of the first value, for example "echo". XML-RPC
                    // returns a list of signatures, so the one signature is wrapped in an outer
                    // array; its first entry is the return type.
                    return Result(Array(new[] {"<value>" + Array(_signatures[args[0].Value].Select(Text)) + "</value>"}));
                case "system.methodHelp":
                    return Result("<string>Help for " + args[0].Value + "</string>");
                // A fault carries a struct with faultCode 4 and a faultString, the shape the
                // client reads.
                case "fail":
                    return "<methodResponse><fault><value><struct>"
                           + "<member><name>faultCode</name><value><int>4</int></value></member>"
                           + "<member><name>faultString</name><value><string>Too many parameters</string></value></member>"
                           + "</struct></value></fault></methodResponse>";
                default:
                    // The method name goes in with no type element, so it reads back as a string.
                    // Each echoed param is its whole original value element, so
                    // "<value><i4>5</i4></value>" returns still typed as i4.
                    return Result("<struct><member><name>method</name><value>" + method + "</value></member>"
                                  + "<member><name>params</name><value>" + Array(args.Select(arg => arg.ToString())) + "</value></member>"
                                  + "<member><name>nothing</name><value><nil/></value></member></struct>");
            }
        }

        private static string Text(string text)
        {
            // Wraps text as one string-typed value element.
            return "<value><string>" + text + "</string></value>";
        }

        private static string Array(IEnumerable<string> values)
        {
            return "<array><data>" + string.Concat(values) + "</data></array>";
        }

        /// <summary>
        /// Wraps a single value in a successful methodResponse with one param.
        /// </summary>
        private static string Result(string value)
        {
            return "<?xml version=\"1.0\"?><methodResponse><params><param><value>" + value
                   + "</value></param></params></methodResponse>";
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContextAsync in Serve throw, which stops
            // the loop.
            _listener.Close();
        }
    }
}
