// Stands in for the monitoring server (which commands gateways, FSUs and cameras, so is not rebuilt):
// the command line start, `mono PEServer.exe <port> [seed.json]`.
using System;
using System.IO;
using System.Threading;

namespace PEServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono PEServer.exe <port> [seed.json]");
                return 1;
            }
            string seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            MonitoringServer server = new MonitoringServer();
            server.Start(port, seed);
            Console.WriteLine("REST http://127.0.0.1:{0}/  WebSocket ws://127.0.0.1:{0}/websocket", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
