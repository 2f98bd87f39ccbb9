// Stand-in for the game engine (UnityEngine.MonoBehaviour): the base of the game's scripts.
// The engine loop (Engine) calls their Awake, OnEnable, Start, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy and OnApplicationQuit by name, private ones too.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }
}
