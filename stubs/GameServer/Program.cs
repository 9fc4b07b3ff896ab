// A stand-in for the game's server, not the real server: runs GameServerApp alone.
// Usage: GameServer [url (default http://127.0.0.1:5080)] [data file (default gameserver-data.json
// beside the program)]
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "gameserver-data.json");
            WebApplication app = GameServerApp.Start(url, dataFile);
            Console.WriteLine("Game server stand-in listening on " + string.Join(", ", app.Urls) + ", data in " + dataFile);
            app.WaitForShutdown();
        }
    }
}
