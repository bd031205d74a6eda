using System;
using System.Threading;
using UnityEngine;

namespace Start
{
    /// <summary>The engine's part for SimpleExample: one object holding it, the frame loop in real time, and key presses
    /// typed on stdin, one key name a line (e.g. "Space"); the end of input quits.</summary>
    public static class SimpleExampleStart
    {
        public static void Run(string[] args)
        {
            new GameObject("SimpleExample").AddComponent<SimpleExample>();
            new Thread(() =>
            {
                string line;
                KeyCode key;
                while ((line = Console.ReadLine()) != null)
                    if (Enum.TryParse(line.Trim(), true, out key)) Input.PressKey(key);
                Application.Quit();
            }) { IsBackground = true }.Start();
            EngineLoop.Run();
        }
    }
}
