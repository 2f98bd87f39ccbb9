// Stand-in for the game engine (UnityEngine.Coroutine). A coroutine runs at once to its first
// yield, then resumes once a frame after the Updates: after a null, a number or any other object
// at the next frame, after a WWW or a Coroutine once that is done, after a yielded IEnumerator
// once its MoveNext, called once a frame as a nested coroutine, gives false.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waitFor;
        int steppedFrame;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done) running.Add(c);
            return c;
        }

        void Step()
        {
            steppedFrame = Time.frameCount;
            try
            {
                if (routine.MoveNext()) waitFor = routine.Current;
                else done = true;
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
        }

        bool Ready()
        {
            if (waitFor == null || waitFor is ValueType) return true;
            if (waitFor is WWW) return ((WWW)waitFor).Observe();
            if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
            IEnumerator nested = waitFor as IEnumerator;
            return nested == null || !nested.MoveNext();
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.steppedFrame != Time.frameCount && c.Ready()) c.Step();
            }
            running.RemoveAll(c => c.done);
        }
    }
}
