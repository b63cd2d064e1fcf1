// Stand-in for Unity's Component : a part of a GameObject; forwards lookups to its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectRef;
        internal bool awoken;
        internal bool live;      // OnEnable raised and OnDisable not yet
        internal bool started;
        private TypeMessages messageSet;

        internal TypeMessages messages => messageSet ?? (messageSet = Messages.For(GetType()));

        public GameObject gameObject => gameObjectRef;

        public Transform transform => gameObjectRef?.transform;

        internal override string GetName()
        {
            return gameObjectRef != null ? gameObjectRef.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (gameObjectRef != null)
            {
                gameObjectRef.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        internal override bool IsAlive => !destroyed && gameObjectRef != null && !gameObjectRef.destroyed;

        // Whether this component counts as enabled (Behaviours have a switch; others always are).
        internal virtual bool EnabledFlag => true;

        public bool CompareTag(string tag)
        {
            return gameObjectRef.CompareTag(tag);
        }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>(false);

        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>(false);
    }
}
