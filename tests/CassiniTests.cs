/*
 * Checks the request-handling pieces of the embedded web server: the processor chain's call order,
 * the byte parser that splits request lines, and the script-file processor answering over a real
 * loopback socket. A recording processor writes every call into one log shared by all processors
 * of a test, so the whole call sequence can be compared in one assertion. serveOnce accepts the
 * server end of a fresh client connection, lets the processor decide on the request, and returns
 * everything the client receives until the server closes the socket.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Cassinipp.WebServer;
using Cassinipp.WebServer.Processors;
using Cassinipp.WebServer.Utilities;
using Xunit;

namespace Tests
{
    public class CassiniTests
    {
        /// <summary>
        /// Each hook appends "pre", "intercept" or "post" plus the processor's name to the shared
        /// log, and Intercept answers with the fixed flag given at construction.
        /// </summary>
        class RecordingProcessor : AbstractProcessor
        {
            private readonly string _name;
            private readonly bool _intercepts;
            private readonly List<string> _log;

            public RecordingProcessor(string name, bool intercepts, List<string> log)
            {
                _name = name;
                _intercepts = intercepts;
                _log = log;
            }

            public override void Pre(Request request) { _log.Add("pre " + _name); }
            public override bool Intercept(Request request) { _log.Add("intercept " + _name); return _intercepts; }
            public override void Post(Request request) { _log.Add("post " + _name); }
        }

        [Fact]
        public void ChainRunsProcessorsInAddOrderAndStopsAtTheFirstIntercept()
        {
            List<string> log = new List<string>();
            // Add returns the chain, so processors are linked in one expression in the order they
            // will run.
            IRequestProcessorChain chain = new RequestProcessorChain()
                .Add(new RecordingProcessor("a", false, log))
                .Add(new RecordingProcessor("b", true, log))
                .Add(new RecordingProcessor("c", true, log));

            // A null request is enough here because the recording processors never read it.
            chain.Pre(null);
            Assert.True(chain.Intercept(null));
            chain.Post(null);
            // All three Pre calls run, Intercept stops at b because it returned true so c never
            // logs an intercept, yet Post still reaches all three processors.
            Assert.Equal(new[] { "pre a", "pre b", "pre c", "intercept a", "intercept b", "post a", "post b", "post c" }, log);

            // With every processor removed, Intercept has nothing that can claim the request and
            // returns false.
            chain.Clear();
            Assert.False(chain.Intercept(null));
        }

        [Fact]
        public void ByteParserReadsLinesAndTheUnterminatedTail()
        {
            // The input mixes a CRLF ending, a bare LF ending, a CRLF-only blank line and a last
            // line with no ending at all.
            ByteParser parser = new ByteParser(Encoding.ASCII.GetBytes("GET / HTTP/1.1\r\nHost: x\n\r\ntail"));
            Assert.Equal("GET / HTTP/1.1", parser.ReadLine().GetString());
            Assert.Equal("Host: x", parser.ReadLine().GetString());
            Assert.Equal("", parser.ReadLine().GetString());
            Assert.Equal("tail", parser.ReadLine().GetString());
            // After the unterminated tail ReadLine returns null, and the offset equals the whole
            // input: 16 + 8 + 2 + 4 = 30 bytes.
            Assert.Null(parser.ReadLine());
            Assert.Equal(30, parser.CurrentOffset);
        }

        static string serveOnce(Host host, string path, out bool intercepted)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the client.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (TcpClient client = new TcpClient("127.0.0.1", port))
            {
                NetworkStream ns = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: localhost\r\n\r\n");
                // The request is written before AcceptSocket; the connection already waits in the
                // listener's backlog, so no second thread is needed.
                ns.Write(request, 0, request.Length);
                Connection connection = new Connection(listener.AcceptSocket());
                listener.Stop();
                // Only the processor's Intercept runs, not a whole chain; when it declines, the
                // helper writes a 404 itself so the client still gets an answer and the socket
                // closes.
                intercepted = new ClientScriptProcessor().Intercept(new Request(host, connection));
                if (!intercepted)
                    connection.WriteErrorAndClose(404);
                // ReadToEnd returns only once the server side closes, which both the processor's
                // reply and WriteErrorAndClose must do for this call to finish.
                return new StreamReader(ns).ReadToEnd();
            }
        }

        [Fact]
        public void ClientScriptProcessorServesFilesUnderItsPathOverASocket()
        {
            string folder = Path.Combine(TestHelpers.Folder, "scripts");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "app.js"), "alert(1);");
            // The host is mapped at "/Scripts" while requests use "/scripts", so the assertions
            // below rely on the prefix match ignoring case.
            Host host = new Host("/Scripts", folder);
            bool intercepted;

            string answer = serveOnce(host, "/scripts/app.js", out intercepted);
            Assert.True(intercepted);
            Assert.StartsWith("HTTP/1.1 200 OK", answer);
            // The reply ends with the blank line after the headers followed by exactly the file's
            // contents.
            Assert.EndsWith("\r\n\r\nalert(1);", answer);

            // An absent file under the mapped path is still claimed by the processor, which
            // answers 404 itself.
            Assert.StartsWith("HTTP/1.1 404", serveOnce(host, "/scripts/missing.js", out intercepted));
            Assert.True(intercepted);
            // A path outside the prefix is not claimed; the 404 then comes from serveOnce.
            serveOnce(host, "/other/app.js", out intercepted);
            Assert.False(intercepted);
        }
    }
}
