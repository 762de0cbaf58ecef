// Stands in for the game's login and game servers: runs the stand-in from the command line until Enter or Ctrl+C.
//   GameServer [database] [--login-port 2106] [--game-port 7776] [--version 12]
// database: dolDB.db, or the dolDB.sql it is built from (default data/dolDB.sql).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string database = "data/dolDB.sql";
            int loginPort = StandInServer.DefaultLoginPort;
            int gamePort = StandInServer.DefaultGamePort;
            int version = StandInServer.DefaultServerVersion;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--login-port": loginPort = int.Parse(args[++i]); break;
                    case "--game-port": gamePort = int.Parse(args[++i]); break;
                    case "--version": version = int.Parse(args[++i]); break;
                    default: database = args[i]; break;
                }
            }
            using (StandInServer server = new StandInServer(database, loginPort, gamePort, version))
            {
                server.Start();
                Console.WriteLine("GameServer stand-in: login 127.0.0.1:" + server.LoginPort + ", game 127.0.0.1:" + server.GamePort + ", version " + server.ServerVersion);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() => { if (Console.ReadLine() != null) { stop.Set(); } }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
        }
    }
}
