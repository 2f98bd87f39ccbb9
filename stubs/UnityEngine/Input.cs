// Stand-in for the game engine (UnityEngine.Input): a key the player sends with `key <KeyCode>`
// is down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        internal static void Reset() { down.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }
}
