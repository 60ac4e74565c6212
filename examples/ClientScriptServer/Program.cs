/*
 * Serves files from one folder to clients on the loopback address only. It builds a Host from the
 * virtual path and the folder, then accepts each socket as a Connection and wraps it in a Request.
 * Each Request goes through a processor chain holding one ClientScriptProcessor, calling Pre, then
 * Intercept, then Post. When nothing intercepts, the client gets a 404.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Cassinipp.WebServer;
using Cassinipp.WebServer.Processors;

namespace ClientScriptServer
{
    /// <summary>
    /// Serves a folder's files under a client-script path on the loopback address:
    /// ClientScriptServer.exe FOLDER [PORT] [VIRTUAL_PATH]
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
            // int.Parse throws on a non-numeric port, which ends the program before the listener
            // starts.
            int port = args.Length > 1 ? int.Parse(args[1]) : 8088;
            string virtualPath = args.Length > 2 ? args[2] : "/scripts/";

            Host host = new Host(virtualPath, folder);
            IRequestProcessorChain chain = new RequestProcessorChain().Add(new ClientScriptProcessor());
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Serving {0} at http://127.0.0.1:{1}{2}", folder, port, host.NormalizedClientScriptPath);

            // Requests are handled one at a time on this thread, so the next socket is accepted
            // only after the current request is finished.
            while (true)
            {
                Connection connection = new Connection(listener.AcceptSocket());
                Request request = new Request(host, connection);
                chain.Pre(request);
                if (!chain.Intercept(request))
                {
                    connection.WriteErrorAndClose(404);
                }
                // Post runs whether or not the request was intercepted, so in the 404 case it
                // comes after the error was written.
                chain.Post(request);
                Console.WriteLine("{0} {1}", request.Path, request.IsClientScriptPath ? "intercepted" : "not intercepted");
            }
        }
    }
}
