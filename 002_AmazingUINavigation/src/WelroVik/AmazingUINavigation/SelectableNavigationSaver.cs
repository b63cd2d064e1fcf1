using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelroVik.AmazingUINavigation
{
    /// <summary>
    /// Simple Script that will select closest Selectable in Specified Array of Selectables when current active Gameobject is disabled.
    /// </summary>
    [AddComponentMenu("UI/SelectableNavigationSaver")]
    [RequireComponent(typeof(Selectable))]
    [DisallowMultipleComponent]
    public class SelectableNavigationSaver : MonoBehaviour
    {
        private Selectable thisSelectable;
        private Selectable[] otherFriendSelectables;

        private SaverSideFavor sideFavor;

        /// <summary>
        /// The cached Selectable is guaranteed by RequireComponent, though it can be destroyed
        /// before OnDisable runs.
        /// </summary>
        private void Awake()
        {
            thisSelectable = GetComponent<Selectable>();
        }

        /// <summary>
        /// Runs only while this object holds the EventSystem selection, so disabling an unselected
        /// button leaves focus alone.
        /// </summary>
        private void OnDisable()
        {
            if(otherFriendSelectables == null || otherFriendSelectables.Length == 0) return;

            // Checking if this Selectable is the one currently selected.
            if (EventSystem.current != null)
            {
                if (EventSystem.current.currentSelectedGameObject != gameObject) return;
            }
            else
            {
                return;
            }

            if (thisSelectable == null || otherFriendSelectables == null) return;

            // Lean is zero here, so sideways offset counts only once beside the gap.
            Selectable closestNeighbor = thisSelectable.SaverGetClosestNeighbor(otherFriendSelectables.ToList(), sideFavor, Vector2.zero);
            if (closestNeighbor == null) return;

            // Selecting during OnDisable keeps gamepad focus from dropping to nothing when the
            // current button vanishes.
            EventSystem.current.SetSelectedGameObject(closestNeighbor.gameObject);
        }

        /// <summary>
        /// Determines the Selectables from where the script is able search for something to select when disabled.
        /// </summary>
        public void TheseAreYourFriends(Selectable[] selectables, SaverSideFavor saverSideFavor)
        {
            sideFavor = saverSideFavor;
            otherFriendSelectables = selectables;
        }
    }
}
