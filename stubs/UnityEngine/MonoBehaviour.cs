// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield instructions (WaitForSeconds, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutineByName(methodName, false, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutineByName(methodName, true, value);
        }

        Coroutine StartCoroutineByName(string methodName, bool hasArg, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, hasArg, value);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Console.WriteLine("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            var routine = (IEnumerator)method.Invoke(this, args);
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        // As Unity: only coroutines started by name stop by name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.methodName == methodName) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.timeValue + time });
        }
    }

    // Each yield of the same instance waits anew (the wait is kept by the coroutine, not here).
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal bool isDone;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        int lastFrame;
        double resumeAt;
        Coroutine waitFor;
        AsyncOperation waitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool Ready
        {
            get
            {
                return Engine.frameCount > lastFrame && Time.timeValue >= resumeAt
                    && (waitFor == null || waitFor.done) && (waitOp == null || waitOp.isDone);
            }
        }

        internal void Resume()
        {
            lastFrame = Engine.frameCount;
            waitFor = null;
            waitOp = null;
            resumeAt = 0;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                // An exception thrown by a step is printed to the console and ends the coroutine;
                // Unity also ends it, but reports the exception through its own log.
                Console.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            object current = routine.Current;
            if (current is WaitForSeconds wait) resumeAt = Time.timeValue + wait.seconds;
            else if (current is Coroutine c) waitFor = c;
            else if (current is AsyncOperation op) waitOp = op;
            else if (current is IEnumerator nested) waitFor = owner.StartCoroutine(nested);
        }
    }
}
