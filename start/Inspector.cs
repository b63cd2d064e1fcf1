using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The inspector's part for the designer's tools: calls the method that call names
    /// ("Class.Method", no arguments) on the open scene's object of that class (a StageSO: the
    /// current stage; none in the scene: a new one with the class's defaults, inactive like a
    /// prefab, kept for the next call), then prints the figures the call changed and what it
    /// copied to the clipboard.
    /// </summary>
    public static void EditorCall(string call)
    {
        int dot = call == null ? -1 : call.LastIndexOf('.');
        Type type = dot > 0 ? typeof(GameManager).Assembly.GetType(call.Substring(0, dot)) : null;
        MethodInfo method = type?.GetMethod(call.Substring(dot + 1), Type.EmptyTypes);
        if (method == null || type != typeof(StageSO) && !typeof(Component).IsAssignableFrom(type))
        {
            Console.WriteLine("  No such call: " + call);
            return;
        }
        object target = type == typeof(StageSO) ? DataCarrier.Instance.GetStage()
            : Array.Find(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true), type.IsInstanceOfType);
        if (target == null)
        {
            var go = new GameObject(type.Name);
            go.SetActive(false);
            target = go.AddComponent(type);
        }
        FieldInfo[] fields = Array.FindAll(type.GetFields(), f => f.FieldType.IsPrimitive || f.FieldType == typeof(string));
        object[] before = Array.ConvertAll(fields, f => f.GetValue(target));
        string clipboard = GUIUtility.systemCopyBuffer;
        Console.WriteLine("  Call: " + call + " on " + target);
        method.Invoke(target, null);
        for (int i = 0; i < fields.Length; i++)
        {
            if (!Equals(before[i], fields[i].GetValue(target)))
            {
                Console.WriteLine("  " + fields[i].Name + ": " + fields[i].GetValue(target));
            }
        }
        if (GUIUtility.systemCopyBuffer != clipboard)
        {
            Console.WriteLine("  Clipboard:\n" + GUIUtility.systemCopyBuffer);
        }
    }
}
