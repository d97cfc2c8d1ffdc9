// A run of the program for one test, as app/ starts it: the game's assemblies are loaded afresh in a
// context of their own (a new process in all but name, so no static state leaks between tests), the
// scenes registered and the first one loaded; commands are typed into the host and its log read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public sealed class Session : IDisposable
{
    static readonly string[] Own = { "Game", "Stubs", "StbImageWriteSharp", "Game.Tests" };

    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(Own, name.Name) < 0) return null;
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }

    readonly Context _context = new Context();
    readonly Assembly _game, _stubs;
    readonly StringWriter _output = new StringWriter();
    public readonly string dataPath;

    public Session(int seed = 1, string data = null, string scene = "1")
    {
        dataPath = data ?? NewDataFolder();
        _game = _context.LoadFromAssemblyName(new AssemblyName("Game"));
        _stubs = _context.LoadFromAssemblyName(new AssemblyName("Stubs"));
        Stub("StandIn.Log").GetField("output").SetValue(null, _output);
        _game.GetType("Scenes").GetMethod("Register").Invoke(null, null);
        Host("Configure", (object)new[] { "--scene", scene, "--seed", seed.ToString(), "--data", dataPath });
        Host("Start");
    }

    public static string NewDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    System.Type Stub(string name) { return _stubs.GetType(name, true); }

    object Host(string method, params object[] args)
    {
        try { return Stub("StandIn.Host").GetMethod(method).Invoke(null, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    /// <summary>Types a command; returns what the program printed meanwhile.</summary>
    public string Do(string command)
    {
        int start = _output.GetStringBuilder().Length;
        Host("Execute", command);
        return _output.ToString().Substring(start);
    }

    /// <summary>Types several commands, one a line.</summary>
    public string Type(string commands)
    {
        string printed = "";
        foreach (string line in commands.Split('\n')) printed += Do(line);
        return printed;
    }

    public string Screen() { return (string)Host("Screen"); }

    /// <summary>Installs the paying store of the tests (PaidStore) in place of the one that declines.</summary>
    public void PayingStore()
    {
        object store = _context.LoadFromAssemblyName(new AssemblyName("Game.Tests")).GetType("PaidStore", true).GetConstructor(System.Type.EmptyTypes).Invoke(null);
        Stub("UnityEngine.Purchasing.UnityPurchasing").GetField("store").SetValue(null, store);
    }

    /// <summary>Everything printed since the start.</summary>
    public string Output { get { return _output.ToString(); } }

    public int Exceptions { get { return (int)Stub("StandIn.Engine").GetField("exceptionCount").GetValue(null); } }

    /// <summary>A static property or field of the game, e.g. Get("Game", "coins").</summary>
    public object Get(string type, string member)
    {
        System.Type t = _game.GetType(type, true);
        PropertyInfo p = t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        return p != null ? p.GetValue(null) : t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
    }

    public void Dispose()
    {
        try { Host("Quit"); } catch (Exception) { }
        _context.Unload();
    }
}
