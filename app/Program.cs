// The start: registers the scenes, loads the first one (or the one --scene names) and hands
// standard input to the host.
using StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Host.Configure(args);
        Host.Start();
        Host.Run(System.Console.In);
        return 0;
    }
}
