// Stand-in for Unity's player loop : the host API (start/ and tests) that runs frames, scenes and resources.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Stand-in host API: the player loop that Unity runs; start/ and tests drive it.
    public static partial class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> behaviours = new List<Component>();
        private static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        private static FrameSynchronizationContext syncContext = new FrameSynchronizationContext();
        internal static bool inFrame;
        internal static bool pastEndOfFrame;
        internal static long fixedStepCount;
        private static bool quitPending;

        public static bool QuitRequested { get; private set; }

        // Destroys every object (DontDestroyOnLoad ones too), clears scenes, resources and time.
        public static void Reset(string persistentDataPath = null)
        {
            syncContext = new FrameSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(syncContext);
            // Objects made while others are destroyed (a tween started in an OnDisable) go too.
            while (gameObjects.Exists(go => go && go.transform.parentRef == null))
            {
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (go && go.transform.parentRef == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Coroutines.active.Clear();
            Invokes.Clear();
            SceneManager.Reset();
            Resources.Clear();
            Time.Reset();
            inFrame = false;
            pastEndOfFrame = false;
            fixedStepCount = 0;
            QuitRequested = false;
            quitPending = false;
            Application.SetPersistentDataPath(persistentDataPath);
            PlayerPrefs.Reload();
            Input.Reset();
            Screen.Reset();
        }

        // One frame: fixed steps, Update, posted continuations, coroutines, Invoke timers, LateUpdate, end of frame.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            SynchronizationContext.SetSynchronizationContext(syncContext);
            SceneManager.ProcessPending();
            inFrame = true;
            pastEndOfFrame = false;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                while (Time.NextFixedStep())
                {
                    Time.inFixedStep = true;
                    try
                    {
                        foreach (Component c in behaviours.ToArray())
                        {
                            if (c.live && c.started)
                            {
                                Messages.Call(c, c.messages.FixedUpdate);
                            }
                        }
                        fixedStepCount++;
                        Physics2D.Step(Time.fixedDeltaTime);
                        Coroutines.RunAfterFixedStep();
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }
                RunStarts();
                foreach (Component c in behaviours.ToArray())
                {
                    if (c.live && c.started)
                    {
                        Messages.Call(c, c.messages.Update);
                    }
                }
                syncContext.RunPending();
                Coroutines.RunFrame();
                Invokes.Run();
                foreach (Component c in behaviours.ToArray())
                {
                    if (c.live && c.started)
                    {
                        Messages.Call(c, c.messages.LateUpdate);
                    }
                }
                Coroutines.RunEndOfFrame();
                pastEndOfFrame = true;
                ProcessDestroys();
                SceneManager.ProcessPending();
                gameObjects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(c => !c.IsAlive);
                Coroutines.Compact();
            }
            finally
            {
                inFrame = false;
            }
            if (quitPending)
            {
                Quit();
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += deltaTime)
            {
                Frame(deltaTime);
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; !condition(); elapsed += deltaTime)
            {
                if (elapsed >= maxSeconds - 1e-6)
                {
                    return false;
                }
                Frame(deltaTime);
            }
            return true;
        }

        // SceneManager.LoadScene(name or buildIndex) runs setup; buildIndex -1 takes the next free index.
        public static void RegisterScene(string name, Action setup, int buildIndex = -1)
        {
            SceneManager.Register(name, setup, buildIndex);
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        // Called by Application.Quit(): OnApplicationQuit on live behaviours, then QuitRequested;
        // called during a frame, once that frame has ended (as Unity quits).
        internal static void Quit()
        {
            quitPending = inFrame;
            if (quitPending)
            {
                return;
            }
            foreach (Component c in behaviours.ToArray())
            {
                if (c.IsAlive && c.gameObjectRef.activeInHierarchy)
                {
                    Messages.Call(c, c.messages.OnApplicationQuit);
                }
            }
            QuitRequested = true;
        }

        // Start (once, before the first Update) for every enabled behaviour that has not had it.
        private static void RunStarts()
        {
            foreach (Component c in behaviours.ToArray())
            {
                if (c.live && !c.started)
                {
                    c.started = true;
                    Messages.Call(c, c.messages.Start);
                }
            }
        }

        private sealed class FrameSynchronizationContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Send runs the callback at once on whatever thread calls it, while Unity's
                // UnitySynchronizationContext runs it at once only on the main thread and
                // otherwise queues it and blocks the caller until the main thread has run it.
                d(state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void RunPending()
            {
                int count;
                lock (queue)
                {
                    count = queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (queue)
                    {
                        item = queue.Dequeue();
                    }
                    try
                    {
                        item.d(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
