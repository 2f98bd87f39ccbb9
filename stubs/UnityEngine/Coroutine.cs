// Stand-in for the game engine (UnityEngine.Coroutine). A coroutine runs at once to its first
// yield, then resumes once a frame after the Updates: after a null or a number at the next frame,
// after a WWW, a Coroutine or any yield instruction with isDone once that is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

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
            PropertyInfo isDone = waitFor.GetType().GetProperty("isDone", typeof(bool));
            return isDone == null || (bool)isDone.GetValue(waitFor);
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
