// Part of a small working replacement for the missing classes of the Cassini++ web server
// library, which no package registry serves: only what src/Cassinipp and its example use.
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Cassinipp.WebServer
{
    /// <summary>
    /// One accepted client socket: reads the request's bytes and writes the response.
    /// </summary>
    public class Connection
    {
        private readonly Socket _socket;

        public Connection(Socket socket)
        {
            _socket = socket;
        }

        /// <summary>
        /// Reads until the blank line that ends the request's headers, or until the client stops
        /// sending.
        /// </summary>
        public byte[] ReadRequestBytes()
        {
            MemoryStream received = new MemoryStream();
            byte[] buffer = new byte[4096];
            while (!Encoding.ASCII.GetString(received.ToArray()).Contains("\r\n\r\n"))
            {
                int n = _socket.Receive(buffer);
                if (n <= 0) break;
                received.Write(buffer, 0, n);
            }
            return received.ToArray();
        }

        public void WriteEntireResponseFromFile(string fileName, bool keepAlive)
        {
            if (!File.Exists(fileName))
            {
                WriteErrorAndClose(404);
                return;
            }
            byte[] body = File.ReadAllBytes(fileName);
            writeResponse(200, "OK", body, keepAlive);
        }

        public void WriteErrorAndClose(int statusCode)
        {
            string reason = statusCode == 404 ? "Not Found" : "Error";
            writeResponse(statusCode, reason, Encoding.ASCII.GetBytes(statusCode + " " + reason), false);
        }

        private void writeResponse(int statusCode, string reason, byte[] body, bool keepAlive)
        {
            string head = "HTTP/1.1 " + statusCode + " " + reason + "\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: " + (keepAlive ? "keep-alive" : "close") + "\r\n\r\n";
            _socket.Send(Encoding.ASCII.GetBytes(head));
            _socket.Send(body);
            if (!keepAlive)
            {
                _socket.Shutdown(SocketShutdown.Both);
                _socket.Close();
            }
        }
    }
}
