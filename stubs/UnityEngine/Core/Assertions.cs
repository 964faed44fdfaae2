// Stand-in for Unity's UnityEngine.Assertions (plain): a failed assertion logs an error, as in a release player.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        private static void Fail(string what, string message) => Debug.LogError("Assertion failed: " + what + (message != null ? " " + message : ""));
        public static void IsNull(object value, string message = null) { if (!(value == null || (value is Object o && o == null))) Fail("Value was not Null", message); }
    }
}

namespace UnityEngine.PlayerLoop
{
    // The namespace of Unity's player-loop phase markers; the game imports it without using a member.
    internal struct PlayerLoopNamespace { }
}
