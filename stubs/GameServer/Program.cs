// Stand-in for the game's servers (web login service and game server): the console program.
using System;
using System.Globalization;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary>
    /// dotnet run --project stubs/GameServer -- [webPort] [tcpPort]   (0 = a free port; defaults 18080 and 0)
    /// Runs until Enter or Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int webPort;
            int tcpPort;
            if (!ParsePort(args, 0, 18080, out webPort) || !ParsePort(args, 1, 0, out tcpPort))
            {
                Console.Error.WriteLine("usage: GameServer [webPort] [tcpPort]   (0 = pick a free port)");
                return 2;
            }
            using (GameServer server = GameServer.Start(webPort, tcpPort))
            {
                Console.WriteLine("Web login service: " + server.WebUrl);
                foreach (GameTcpServer s in server.Servers)
                {
                    Console.WriteLine("Game server " + s.ServerID + " (" + s.ServerName + "): 127.0.0.1:" + s.Port
                        + ", state " + s.ShownStatus);
                }
                Console.WriteLine("Press Enter or Ctrl+C to stop.");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Thread reader = new Thread(() =>
                {
                    // Without a console (stdin at its end) only Ctrl+C or a kill stops the server.
                    if (Console.ReadLine() != null)
                    {
                        stop.Set();
                    }
                });
                reader.IsBackground = true;
                reader.Start();
                stop.WaitOne();
            }
            return 0;
        }

        private static bool ParsePort(string[] args, int index, int fallback, out int port)
        {
            port = fallback;
            if (args.Length <= index)
            {
                return true;
            }
            return int.TryParse(args[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out port)
                && port >= 0 && port <= 65535;
        }
    }
}
