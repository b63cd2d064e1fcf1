// Stand-in for Unity's object lifecycle : Awake/OnEnable/OnDisable on activation, destroys at end of frame.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        // While a scene setup runs, activation waits until it returns (as a loaded scene's objects wake together).
        internal static List<GameObject> deferred;

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            if (deferred != null)
            {
                deferred.Add(go);
            }
        }

        internal static void RegisterComponent(Component c)
        {
            if (c is Behaviour)
            {
                behaviours.Add(c);
            }
        }

        internal static int RootIndex(Transform t)
        {
            int index = 0;
            foreach (GameObject go in gameObjects)
            {
                if (go.transform == t)
                {
                    return index;
                }
                if (!go.destroyed && go.transform.parentRef == null && go.sceneHandle == t.gameObjectRef.sceneHandle)
                {
                    index++;
                }
            }
            return -1;
        }

        // Awake once, then OnEnable if enabled; only called while its GameObject is active.
        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, c.messages.Awake);
            }
            Sync(c);
        }

        // Raises OnEnable/OnDisable when the component's enabled-and-active state changed.
        internal static void Sync(Component c)
        {
            bool want = !c.destroyed && c.awoken && c.EnabledFlag && c.gameObjectRef.activeState && !c.gameObjectRef.destroyed;
            if (want == c.live)
            {
                return;
            }
            c.live = want;
            Messages.Call(c, want ? c.messages.OnEnable : c.messages.OnDisable);
        }

        // Brings a GameObject subtree's notified state in line with activeSelf and its parent.
        internal static void RefreshActive(GameObject go)
        {
            if (deferred != null && deferred.Contains(go.transform.root.gameObject))
            {
                return;
            }
            Transform p = go.transform.parentRef;
            SetState(go, go.activeSelfValue && (p == null || p.gameObjectRef.activeState));
        }

        private static void SetState(GameObject go, bool state)
        {
            if (go.activeState == state || go.destroyed)
            {
                return;
            }
            if (!state)
            {
                Physics2D.Leave(go);
            }
            go.activeState = state;
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeState != state)
                {
                    return;
                }
                if (c.destroyed)
                {
                    continue;
                }
                if (state)
                {
                    Activate(c);
                }
                else
                {
                    Sync(c);
                }
            }
            if (!state)
            {
                Coroutines.StopAllOn(go);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SetState(child.gameObjectRef, child.gameObjectRef.activeSelfValue && go.activeState);
            }
        }

        // Ends a scene setup: every object it made wakes now, in creation order.
        internal static void EndDeferred(List<GameObject> made)
        {
            foreach (GameObject go in made)
            {
                if (go && go.transform.parentRef == null)
                {
                    RefreshActive(go);
                }
            }
        }

        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            if (old.GetType() == type)
            {
                return old;
            }
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectRef = go;
            t.CopyLocalFrom(old);
            t.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                List<Transform> siblings = old.parentRef.children;
                siblings[siblings.IndexOf(old)] = t;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = t;
                t.children.Add(child);
            }
            go.components[0] = t;
            old.destroyed = true;
            return t;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.timeAsDouble + Math.Max(0f, delay)));
        }

        private static void ProcessDestroys()
        {
            double now = Time.timeAsDouble + 1e-6;
            foreach ((Object obj, double time) item in pendingDestroys.ToArray())
            {
                if (item.time <= now)
                {
                    pendingDestroys.Remove(item);
                    if (item.obj)
                    {
                        DestroyNow(item.obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    so.destroyed = true;
                    ScriptableObject.Raise(so, "OnDisable");
                    ScriptableObject.Raise(so, "OnDestroy");
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            SetState(go, false);
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        Messages.Call(c, c.messages.OnDestroy);
                    }
                    c.destroyed = true;
                    c.live = false;
                    if (c is MonoBehaviour mb)
                    {
                        Invokes.Cancel(mb, null);
                    }
                }
                g.destroyed = true;
            }
            Transform p = go.transform.parentRef;
            if (p != null)
            {
                p.children.Remove(go.transform);
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObjectRef, all);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c.live)
            {
                c.live = false;
                Messages.Call(c, c.messages.OnDisable);
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                Invokes.Cancel(mb, null);
            }
            if (c.awoken)
            {
                Messages.Call(c, c.messages.OnDestroy);
            }
            c.destroyed = true;
            c.gameObjectRef.components.Remove(c);
        }
    }
}
