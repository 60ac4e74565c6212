// Part of a small working replacement for the missing classes of the Cassini++ web server
// library, which no package registry serves: only what src/Cassinipp and its example use.
using System;
using Cassinipp.WebServer.Utilities;

namespace Cassinipp.WebServer
{
    /// <summary>
    /// A request read from a connection: its path comes from the request line.
    /// </summary>
    public class Request
    {
        public Host Host { get; private set; }
        public Connection Connection { get; private set; }
        public string Path { get; private set; }

        public Request(Host host, Connection connection)
        {
            Host = host;
            Connection = connection;
            ByteString requestLine = new ByteParser(connection.ReadRequestBytes()).ReadLine();
            string[] parts = requestLine == null ? new string[0] : requestLine.GetString().Split(' ');
            Path = parts.Length > 1 ? parts[1] : "/";
        }

        public bool IsClientScriptPath
        {
            get { return Path.StartsWith(Host.NormalizedClientScriptPath, StringComparison.OrdinalIgnoreCase); }
        }
    }
}
