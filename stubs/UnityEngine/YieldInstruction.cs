// Stand-in for the game engine (UnityEngine.YieldInstruction): what a coroutine may wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
