// The start: does the host's part that Unity plays for these scripts. It builds the one scene
// (Scene.cs), runs frames of 1/60 s and takes typed commands from a script file or standard input.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var platform = RuntimePlatform.LinuxPlayer;
            string prefs = "playerprefs.txt", script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--platform") platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
                else if (args[i] == "--prefs") prefs = args[++i];
                else script = args[i];
            }
            var host = new Host(platform, prefs);
            TextReader input = script == null ? Console.In : new StreamReader(script);
            string line;
            while ((line = input.ReadLine()) != null)
                try { if (!host.Do(line)) break; }
                // A key or an argument that does not parse is named, and the run goes on.
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is InvalidCastException)
                {
                    Console.WriteLine("Cannot read " + line.Trim() + ": " + e.Message);
                }
        }
    }
}
