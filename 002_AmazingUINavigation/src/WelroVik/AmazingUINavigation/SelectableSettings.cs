using System;
using UnityEngine;

namespace WelroVik.AmazingUINavigation
{
    /// <summary>
    /// Snapshot of a NavigationSettings component. The defaults match NavigationSettings', so a
    /// Selectable without one is treated as if it had untouched settings.
    /// </summary>
    [Serializable]
    public class SelectableSettings
    {
        public bool acceptsNull = true;

        public bool acceptsLeftAssignments = true;
        public bool acceptsRightAssignments = true;
        public bool acceptsTopAssignments = true;
        public bool acceptsBottomAssignments = true;

        public bool cannotBeTargeted;

        public Vector2 leanValue = Vector2.zero;
    }
}
