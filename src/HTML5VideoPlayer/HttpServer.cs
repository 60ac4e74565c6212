/*
 * Serves files from a folder over HTTP on the loopback address, one request per connection. Start
 * opens the listener and a background thread whose accept loop hands each client to the thread
 * pool. HandleClient reads bytes until ParseRequest reports a complete request, OnResponse maps
 * the URL to a file under Folder, and WriteResponse sends the status line, the headers and either
 * the file or a short text body. Stop closes the listener, which ends the accept loop.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Web;

namespace HTML5VideoPlayer
{
    // ----------------------------------------------------------------------------
    //     state machine for parsing input requests or request received
    // ----------------------------------------------------------------------------
    enum RState
    { METHOD, URL, URLPARM, URLVALUE, VERSION, HEADERKEY, HEADERVALUE, BODY, OK }

    /// <summary>
    /// Holds one parsed request: URL and query values are URL-decoded, header values are trimmed,
    /// and BodyData holds exactly BodySize bytes once parsing reaches OK.
    /// </summary>
    public struct HTTPRequestStruct
    {
        public string Method;
        public string URL;
        public string Version;
        public Hashtable Args;
        public bool Execute;
        public Hashtable Headers;
        public int BodySize;
        public byte[] BodyData;
    };

    // ---------------------------------------
    //     return status codes
    // ---------------------------------------
    enum RespState { OK = 200, BAD_REQUEST = 400, NOT_FOUND = 404 }

    /// <summary>
    /// When fs is set, the file is the body and BodySize is its length; otherwise WriteResponse
    /// fills BodyData with the status text.
    /// </summary>
    public struct HTTPResponseStruct
    {
        public int status;
        public string version;
        public Hashtable Headers;
        public int BodySize;
        public byte[] BodyData;
        public System.IO.FileStream fs;
    };

    /// <summary>
    /// A small HTTP server on the loopback address that answers GET requests with the files
    /// under Folder.
    /// </summary>
    public class HttpServer
    {
        private TcpListener listener;
        public int Port;
        public string Folder;

        public HttpServer(int port, string folder)
        {
            Port = port;
            Folder = folder;
        }

        public void Start()
        {
            // Binding to loopback means only programs on this machine can connect.
            listener = new TcpListener(IPAddress.Loopback, Port);
            // The port is taken again at once after a restart, past the last answers' TIME_WAIT.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread thread = new Thread(Listen);
            // A background thread does not keep the process alive once the foreground threads end.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            // Before Start this does nothing; after it, closing the socket makes the blocked
            // AcceptTcpClient in Listen fail, which ends that thread.
            if (listener != null)
                listener.Stop();
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(HandleClient, client);
                }
            }
            catch (SocketException) { }
        }

        private void HandleClient(object state)
        {
            using (TcpClient client = (TcpClient)state)
            using (NetworkStream ns = client.GetStream())
            {
                try
                {
                    // Reads until the headers have ended and the body named by Content-Length
                    // is in.
                    MemoryStream received = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    HTTPRequestStruct rq = new HTTPRequestStruct();
                    RState parsed = RState.METHOD;
                    bool valid = true;
                    // ParseRequest keeps no state between calls, so the whole buffer is parsed
                    // again from its start after every read. The loop ends on a complete request,
                    // on a parse error, or when the client stops sending.
                    while (valid && parsed != RState.OK)
                    {
                        int n = ns.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        received.Write(buffer, 0, n);
                        valid = ParseRequest(received.ToArray(), out rq, out parsed);
                    }

                    HTTPResponseStruct rp = new HTTPResponseStruct();
                    rp.version = "HTTP/1.1";
                    rp.Headers = new Hashtable();
                    // A parse error and a connection closed before the request was complete both
                    // get 400, without touching the file system.
                    if (parsed != RState.OK)
                        rp.status = (int)RespState.BAD_REQUEST;
                    else
                        OnResponse(ref rq, ref rp);
                    WriteResponse(ns, rp);
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// Walks the request through the RState states; state is OK once the whole request is
        /// in. Returns false when the request cannot be parsed.
        /// </summary>
        internal static bool ParseRequest(byte[] data, out HTTPRequestStruct rq, out RState state)
        {
            rq = new HTTPRequestStruct();
            rq.Args = new Hashtable();
            rq.Headers = new Hashtable();
            rq.Method = rq.URL = rq.Version = "";
            state = RState.METHOD;
            StringBuilder token = new StringBuilder();
            string name = "";
            int i = 0;
            // The loop stops once the blank line after the headers is consumed, leaving i on the
            // first body byte. Example: "GET /a%20b.mp4?x=1&y=2 HTTP/1.1" gives Method GET, URL
            // "/a b.mp4", Args x=1 and y=2, and Version HTTP/1.1.
            for (; i < data.Length && state != RState.BODY; i++)
            {
                char c = (char)data[i];
                // Carriage returns are dropped throughout the head, so lines may end in CR LF or
                // in LF alone.
                if (c == '\r') continue;
                switch (state)
                {
                    case RState.METHOD:
                        if (c == ' ')
                        {
                            rq.Method = token.ToString();
                            token.Length = 0;
                            state = RState.URL;
                        }
                        else if (c == '\n') return false;
                        else token.Append(c);
                        break;
                    case RState.URL:
                    case RState.URLVALUE:
                        // A URL token ends at '?', '&' or a space. The text goes to URL in the URL
                        // state, or to Args under the last name in URLVALUE. A space moves on to
                        // the version; the other two start the next parameter name.
                        if (c == '?' || c == '&' || c == ' ')
                        {
                            if (state == RState.URL) rq.URL = HttpUtility.UrlDecode(token.ToString());
                            else rq.Args[name] = HttpUtility.UrlDecode(token.ToString());
                            token.Length = 0;
                            state = c == ' ' ? RState.VERSION : RState.URLPARM;
                        }
                        else if (c == '\n') return false;
                        else token.Append(c);
                        break;
                    case RState.URLPARM:
                        // A parameter with no '=' before the space is rejected, as in "GET /x?flag
                        // HTTP/1.1".
                        if (c == '=')
                        {
                            name = HttpUtility.UrlDecode(token.ToString());
                            token.Length = 0;
                            state = RState.URLVALUE;
                        }
                        else if (c == ' ' || c == '\n') return false;
                        else token.Append(c);
                        break;
                    case RState.VERSION:
                        if (c == '\n')
                        {
                            rq.Version = token.ToString();
                            token.Length = 0;
                            state = RState.HEADERKEY;
                        }
                        else token.Append(c);
                        break;
                    case RState.HEADERKEY:
                        // An empty line ends the headers; a non-empty line with no colon is
                        // rejected.
                        if (c == '\n' && token.Length == 0) state = RState.BODY;
                        else if (c == ':')
                        {
                            name = token.ToString();
                            token.Length = 0;
                            state = RState.HEADERVALUE;
                        }
                        else if (c == '\n') return false;
                        else token.Append(c);
                        break;
                    case RState.HEADERVALUE:
                        if (c == '\n')
                        {
                            // A repeated header name keeps its last value.
                            rq.Headers[name] = token.ToString().Trim();
                            token.Length = 0;
                            state = RState.HEADERKEY;
                        }
                        else token.Append(c);
                        break;
                }
            }
            // Running out of data before the blank line is not an error: true with a state other
            // than OK asks the caller to read more.
            if (state != RState.BODY)
                return true;
            if (rq.Method.Length == 0 || !rq.URL.StartsWith("/") || !rq.Version.StartsWith("HTTP/"))
                return false;

            rq.BodySize = rq.Headers.ContainsKey("Content-Length") ? Convert.ToInt32(rq.Headers["Content-Length"]) : 0;
            // Example: Content-Length 10 with 4 body bytes in returns true with state BODY, so
            // HandleClient reads again; bytes past the declared length are ignored.
            if (data.Length - i < rq.BodySize)
                return true;
            rq.BodyData = new byte[rq.BodySize];
            Array.Copy(data, i, rq.BodyData, 0, rq.BodySize);
            state = RState.OK;
            return true;
        }

        private void OnResponse(ref HTTPRequestStruct rq, ref HTTPResponseStruct rp)
        {
            // Every leading slash is trimmed, so Path.Combine does not treat the URL as rooted;
            // "/v/clip.mp4" becomes Folder joined with v/clip.mp4.
            string path = Path.Combine(Folder, rq.URL.TrimStart('/'));
            // File.Exists is false for a directory as well, so a folder URL gets 404.
            if (!File.Exists(path))
            {
                rp.status = (int)RespState.NOT_FOUND;
                return;
            }
            rp.status = (int)RespState.OK;
            // The stream is left open here; WriteResponse closes it after copying.
            rp.fs = File.OpenRead(path);
            rp.BodySize = (int)rp.fs.Length;
            rp.Headers["Content-Type"] = ContentType(Path.GetExtension(path));
        }

        public static string ContentType(string ext)
        {
            // Matching ignores case, so ".MP4" gives video/mp4. Unknown or empty extensions fall
            // back to application/octet-stream.
            switch (ext.ToLower())
            {
                case ".html": return "text/html";
                case ".css": return "text/css";
                case ".jpg": return "image/jpeg";
                case ".mp4": return "video/mp4";
                case ".webm": return "video/webm";
                case ".ogv": return "video/ogg";
                default: return "application/octet-stream";
            }
        }

        private void WriteResponse(Stream ns, HTTPResponseStruct rp)
        {
            // With no file, as on an error, the body becomes text such as "404 NOT_FOUND", sent as
            // plain text.
            if (rp.fs == null)
            {
                rp.BodyData = Encoding.ASCII.GetBytes(rp.status + " " + (RespState)rp.status);
                rp.BodySize = rp.BodyData.Length;
                rp.Headers["Content-Type"] = "text/plain";
            }
            StringBuilder head = new StringBuilder();
            // The reason phrase is the enum name with underscores turned into spaces, e.g.
            // "HTTP/1.1 400 BAD REQUEST".
            head.AppendFormat("{0} {1} {2}\r\n", rp.version, rp.status, ((RespState)rp.status).ToString().Replace('_', ' '));
            rp.Headers["Content-Length"] = rp.BodySize;
            // Connection: close matches HandleClient, which serves one request and then disposes
            // the connection.
            rp.Headers["Connection"] = "close";
            // Header order follows the Hashtable's enumeration, not the order the headers were
            // set.
            foreach (DictionaryEntry header in rp.Headers)
                head.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);
            head.Append("\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            ns.Write(headBytes, 0, headBytes.Length);
            if (rp.fs != null)
            {
                // The using closes the file opened in OnResponse even when the copy fails.
                using (rp.fs)
                    rp.fs.CopyTo(ns);
            }
            else
            {
                ns.Write(rp.BodyData, 0, rp.BodySize);
            }
        }
    }
}
