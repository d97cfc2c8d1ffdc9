// Stand-ins for the GooglePlayTangle and AppleTangle classes that Unity IAP generates into a project from
// its store keys. They hold no key here: Data() gives an empty array, which the validator stand-in ignores.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
