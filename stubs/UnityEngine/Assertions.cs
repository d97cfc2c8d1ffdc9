// Stand-in for UnityEngine.Assertions: Rocket.cs imports the namespace; Assert.IsTrue logs a failed assertion.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed"); }
    }
}
