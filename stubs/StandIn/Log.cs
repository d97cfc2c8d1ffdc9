// The host's log: one line for each thing a device would show or do (a Debug.Log, a sound, a particle
// effect, a scene load, a URL opened, what an SDK stand-in reports), written to the host's output and
// kept so that tests can read it.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
    public static class Log
    {
        /// <summary>Where lines are printed; standard output unless the host sets otherwise (null: nowhere).</summary>
        public static TextWriter output = Console.Out;

        /// <summary>Every line written since the last Clear.</summary>
        public static readonly List<string> lines = new List<string>();

        public static void Write(string kind, string text)
        {
            string line = kind + ": " + text;
            lines.Add(line);
            output?.WriteLine(line);
        }

        public static bool Contains(string part) { return lines.Exists(l => l.Contains(part)); }

        public static void Clear() { lines.Clear(); }
    }
}
