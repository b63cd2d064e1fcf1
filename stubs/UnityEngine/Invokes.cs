// Stand-in for Unity's Invoke/InvokeRepeating timers : named methods called later on scaled time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour target;
            public string name;
            public double time;
            public float repeat;
            public bool cancelled;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string name, float time, float repeat)
        {
            entries.Add(new Entry { target = target, name = name, time = Time.timeAsDouble + Math.Max(0f, time), repeat = repeat });
        }

        public static void Cancel(MonoBehaviour target, string name)
        {
            foreach (Entry e in entries)
            {
                if (e.target == (object)target && (name == null || e.name == name))
                {
                    e.cancelled = true;
                }
            }
        }

        public static void Clear()
        {
            entries.Clear();
        }

        public static void Run()
        {
            double now = Time.timeAsDouble + 1e-6;
            foreach (Entry e in entries.ToArray())
            {
                int guard = 0;
                while (!e.cancelled && e.time <= now && guard++ < 1000)
                {
                    if (!e.target)
                    {
                        e.cancelled = true;
                        break;
                    }
                    if (e.repeat > 0f)
                    {
                        e.time += e.repeat;
                    }
                    else
                    {
                        e.cancelled = true;
                    }
                    MethodInfo m = Messages.FindMethod(e.target.GetType(), e.name, 0);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.name + " couldn't be called.");
                        e.cancelled = true;
                        break;
                    }
                    try
                    {
                        m.Invoke(e.target, null);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Debug.LogException(ex.InnerException ?? ex);
                    }
                }
            }
            entries.RemoveAll(e => e.cancelled);
        }
    }
}
