// The host's log: one line for each thing a device would show or do (a Debug.Log, a sound, a particle
// effect, a scene load, a URL opened, what an SDK stand-in reports), written to the host's output (tests
// set it to a writer of their own and read that).
using System;
using System.IO;

namespace StandIn
{
    public static class Log
    {
        /// <summary>Where lines are printed; standard output unless the host sets otherwise (null: nowhere).</summary>
        public static TextWriter output = Console.Out;

        public static void Write(string kind, string text)
        {
            output?.WriteLine(kind + ": " + text);
        }
    }
}
