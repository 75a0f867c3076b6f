using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>One run of the game in this process, started as the Host starts it and past the boot, with its data in a temp folder.</summary>
    public static class Game
    {
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly List<string> Log = new List<string>();
        public static readonly StringWriter Output = new StringWriter();
        static Host.Engine engine;

        public static Host.Engine Start()
        {
            if (engine != null) return engine;
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Application.logMessageReceived += (message, stack, type) => Log.Add(type + ": " + message);
            engine = new Host.Engine(Output);
            engine.Start();
            EngineLoop.Run(2f);
            return engine;
        }

        public static void Run(params string[] commands)
        {
            Start();
            foreach (string c in commands) engine.Execute(c);
        }

        /// <summary>The start's boot taken out, for a run that builds its own scene in the first one.</summary>
        public const string NoBoot = "call Object.Destroy " + Host.Engine.BootScript;

        /// <summary>Runs the Host program itself in a new process, as a player would, and gives what it printed.</summary>
        public static string RunHost(string dataDir, params string[] commands) => RunHost(dataDir, commands, null);

        /// <summary>The same, against the site at that address (one that lasts from run to run), or its own site if none.</summary>
        public static string RunHost(string dataDir, string[] commands, string site)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            info.Environment["GAME_DATA_DIR"] = dataDir;
            info.Environment["GAME_SITE_URL"] = site ?? ""; // none: the run starts its own site
            using Process p = Process.Start(info);
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
