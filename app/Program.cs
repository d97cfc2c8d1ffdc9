// The start: registers the scenes, loads the first one and hands standard input to the host.
using StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Configure(args);
        Host.Start();
        Host.Run(System.Console.In);
        return 0;
    }
}
