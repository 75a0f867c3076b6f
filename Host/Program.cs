// The start: does the engine's part. It makes the objects every scene has, the input manager and the boot scene's
// script, then reads commands from standard input, one a line (see README), and runs frames on `wait`.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            var engine = new Engine(Console.Out);
            engine.Start();
            string line;
            while (!UnityEngine.EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
                engine.Execute(line);
        }
    }
}
