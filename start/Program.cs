using System;
using System.Collections.Generic;

namespace Start
{
    /// <summary>Starts one of the programs: the engine's part for its first scene, then the frame loop in real time.</summary>
    public static class Program
    {
        static readonly Dictionary<string, Action<string[]>> programs = new Dictionary<string, Action<string[]>>
        {
            { "client", ClientStart.Run },
            { "simple", SimpleExampleStart.Run },
        };

        public static int Main(string[] args)
        {
            Action<string[]> run;
            if (args.Length == 0 || !programs.TryGetValue(args[0], out run))
            {
                Console.WriteLine("usage: dotnet run --project start -- <" + string.Join("|", programs.Keys) + "> [options]");
                return 2;
            }
            run(args);
            return 0;
        }
    }
}
