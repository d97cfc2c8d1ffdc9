// Stand-in for UnityEngine.Assertions: Rocket.cs imports the namespace and calls nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
