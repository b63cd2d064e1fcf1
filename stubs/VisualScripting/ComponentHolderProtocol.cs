// Stand-in for Unity Visual Scripting's ComponentHolderProtocol : AddComponent<T> on any component or GameObject adds T to its GameObject.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static partial class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this Object uo) where T : Component
        {
            if (uo is GameObject gameObject)
            {
                return gameObject.AddComponent<T>();
            }
            if (uo is Component component)
            {
                return component.gameObject.AddComponent<T>();
            }
            throw new System.NotSupportedException("Cannot add a component to " + uo);
        }
    }
}
