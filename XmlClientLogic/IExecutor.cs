/*
 * Sends a request body to a server and returns the reply stream.
 */
using System.IO;

namespace XmlClient.Logic
{
    public interface IExecutor
    {
        Stream Run(string serverName, Stream stream);
    }
}
