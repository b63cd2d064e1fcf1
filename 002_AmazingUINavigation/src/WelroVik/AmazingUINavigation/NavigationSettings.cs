/*
 * Stores per-object navigation options as inspector fields, each described by a tooltip, and
 * converts them to and from a SelectableSettings value. StoreSettings overwrites all seven fields
 * from a given value, and ReadSettings returns a new value built from the same seven, so the two
 * mirror each other field for field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelroVik.AmazingUINavigation
{
    public class NavigationSettings : MonoBehaviour
    {
        [Tooltip("Will apply null navigation if no good selectable is found on either side.")]
        public bool acceptsNull = true;

        [Tooltip("Will not apply new navigation on the left side.")]
        public bool acceptsLeftAssignments = true;
        [Tooltip("Will not apply new navigation on the right side.")]
        public bool acceptsRightAssignments = true;
        [Tooltip("Will not apply new navigation on the top side.")]
        public bool acceptsTopAssignments = true;
        [Tooltip("Will not apply new navigation on the bottom side.")]
        public bool acceptsBottomAssignments = true;

        [Tooltip("Cannot be navigated to and will not be included in navigation measurements as a target.")]
        public bool cannotBeTargeted;

        /// <summary>
        /// When BestChoice is handed a lean vector, it uses only the vector's length, clamped to a
        /// weight of 1 to 10 on the cross-axis offset.
        /// </summary>
        [Tooltip("The higher an axis is, the more likely it would be favored when finding selectables.")]
        public Vector2 leanValue = Vector2.zero;

        public void StoreSettings(SelectableSettings settings)
        {
            acceptsNull = settings.acceptsNull;
            acceptsLeftAssignments = settings.acceptsLeftAssignments;
            acceptsRightAssignments = settings.acceptsRightAssignments;
            acceptsTopAssignments = settings.acceptsTopAssignments;
            acceptsBottomAssignments = settings.acceptsBottomAssignments;
            cannotBeTargeted = settings.cannotBeTargeted;
            leanValue = settings.leanValue;
        }

        /// <summary>
        /// A field added to this component must be copied in both StoreSettings and ReadSettings,
        /// or it will not survive a round trip.
        /// </summary>
        public SelectableSettings ReadSettings()
        {
            SelectableSettings settings = new()
            {
                acceptsNull = acceptsNull,
                acceptsLeftAssignments = acceptsLeftAssignments,
                acceptsRightAssignments = acceptsRightAssignments,
                acceptsTopAssignments = acceptsTopAssignments,
                acceptsBottomAssignments = acceptsBottomAssignments,
                cannotBeTargeted = cannotBeTargeted,
                leanValue = leanValue
            };

            return settings;
        }
    }
}
