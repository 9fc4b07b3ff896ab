// The start: does the engine's part of starting and running the game, and no more. It starts the
// game server stand-in in this process (unless --server names a running one), sends the game's
// requests to it, gives PlayerPrefs its file, registers the scene table, loads build scene 0 and
// runs frames at 30 a second while it reads the typed commands (see README).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Where the server stand-in listens unless --listen says otherwise.
        /// </summary>
        public const string DEFAULT_SERVER = "http://127.0.0.1:5080";

        public static int Main(string[] args)
        {
            string server = null;
            string listen = DEFAULT_SERVER;
            string data = "jacks-data";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--listen": listen = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Host [--server URL] [--listen URL] [--data DIR]"); return 2;
                }
            }
            Directory.CreateDirectory(data);
            // The game's own log goes to standard error, the screen printed by show to standard output.
            EngineHost.Log = Console.Error.WriteLine;
            WebApplication app = null;
            if (server == null)
            {
                app = GameServer.GameServerApp.Start(listen, Path.Combine(data, "server.json"));
                server = app.Urls.First();
            }
            Start(server, Path.Combine(data, "playerprefs.json"));

            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            HostCommands commands = new HostCommands(Console.Out, true);
            bool running = true;
            while (running && !EngineHost.QuitRequested)
            {
                string line;
                while (running && lines.TryTake(out line))
                {
                    try
                    {
                        running = commands.Run(line);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                    }
                }
                commands.Frame();
            }
            if (app != null)
            {
                app.StopAsync().GetAwaiter().GetResult();
            }
            return 0;
        }

        /// <summary>
        /// Points the game's requests at the server, gives PlayerPrefs its file, registers the scene
        /// table and loads scene 0.
        /// </summary>
        public static void Start(string server, string playerPrefsFile)
        {
            HttpClient.DefaultProxy = new WebProxy(server);
            EngineHost.PlayerPrefsPath = playerPrefsFile;
            // A file URL, as the device gives it (the skins are read from it through WWW).
            EngineHost.StreamingAssetsPath = new Uri(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")).AbsoluteUri;
            SceneTable.Register();
            EngineHost.LoadScene(0);
        }
    }
}
