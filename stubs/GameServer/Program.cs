// Stand-in for the game's PHP server: the console program. Port from the first argument or GARRETRA_SERVER_PORT
// (default 5080; 0 picks a free one). Listens on 127.0.0.1 only, until Ctrl+C or the process is stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GARRETRA_SERVER_PORT");
            if (!int.TryParse(text, out port)) port = 5080;

            Server server = new Server();
            Console.WriteLine("GameServer listening on " + server.Start(port));

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
