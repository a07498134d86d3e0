/*
 * Posts a request body over HTTP as text/xml to the given URL and returns the response stream.
 * CreateWebRequest builds the request and writes the body into it, and Run then waits for the
 * response.
 */
using System.IO;
using System.Net;

namespace XmlClient.Logic
{
    public class WebExecutor : IExecutor
    {
        public Stream Run(string serverName, Stream stream)
        {
            var request = CreateWebRequest(serverName, stream);

            var response = request.GetResponse();

            // The caller owns this stream and must dispose it to release the response.
            return response.GetResponseStream();
        }

        public static HttpWebRequest CreateWebRequest(string serverName, Stream stream)
        {
            var request = (HttpWebRequest) WebRequest.Create(serverName);
            request.Method = "POST";
            request.ContentType = "text/xml";
            // 300000 ms is five minutes.
            request.Timeout = 300000;

            // The request stream is closed once the whole body is written, before GetResponse.
            using (var requestStream = request.GetRequestStream())
            {
                // Copies from the stream's current position, so the caller must rewind it first.
                stream.CopyTo(requestStream);
            }

            return request;
        }
    }
}
