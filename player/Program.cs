using System;
using System.IO;
using UnityEngine;
using UnityEngine.PlayerLoop;

namespace UnityPlayer
{
    /// <summary>
    /// Does the Unity player's part: sets the application folders, builds the CREATOR objects (Awake runs),
    /// then runs one frame (Start, Update, LateUpdate) per line of input until the input ends.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string home = Path.Combine(Path.GetTempPath(), "teltalia-player");
            Application.persistentDataPath = Path.Combine(home, "data");
            Application.dataPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            CreatorBoard.Build(Environment.GetEnvironmentVariable("TELTALIA_MOBILE") == "1");
            do
                Runner.Frame(1f / 30f);
            while (Console.In.ReadLine() != null);
        }
    }
}
