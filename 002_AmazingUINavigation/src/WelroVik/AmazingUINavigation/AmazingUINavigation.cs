using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace WelroVik.AmazingUINavigation
{
    /// <summary>
    /// Gives every Selectable it handles explicit navigation to its best neighbor on each side,
    /// and optionally a SelectableNavigationSaver so focus survives a selected one being disabled.
    /// </summary>
    [AddComponentMenu("UI/AmazingUINavigation")]
    [DisallowMultipleComponent]
    public class AmazingUINavigation : MonoBehaviour
    {
        [Header("Selectables")]
        [Tooltip("Manual: only the list below. Auto: the active Selectables under this object. ManualAndAuto: both.")]
        public SelectableGetterMode selectableGetterMode = SelectableGetterMode.Auto;
        public List<Selectable> manualSelectables = new();

        [Header("Navigation")]
        public NavigationRefreshMode navigationRefreshMode = NavigationRefreshMode.OnStart;
        [Tooltip("How far sideways (times the gap) a neighbor may sit and still count as aligned.")]
        public float distanceLimiter = 1;

        [Header("Savers")]
        public bool addSavers = true;
        public SaverSideFavor saverSideFavor = SaverSideFavor.X;

        private List<Selectable> selectables = new();

        private void Start()
        {
            if (navigationRefreshMode == NavigationRefreshMode.OnStart)
            {
                RefreshNavigation();
            }
        }

        /// <summary>
        /// Collects the Selectables as selectableGetterMode says; inactive ones under this object
        /// are left out, so call it again after activating some.
        /// </summary>
        public List<Selectable> GetSelectables()
        {
            selectables = new();

            if (selectableGetterMode != SelectableGetterMode.Auto)
            {
                selectables.AddRange(manualSelectables.Where(s => s != null));
            }

            if (selectableGetterMode != SelectableGetterMode.Manual)
            {
                foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
                {
                    if (!selectables.Contains(selectable)) selectables.Add(selectable);
                }
            }

            return selectables;
        }

        /// <summary>
        /// Sets explicit navigation on every Selectable. A side whose accepts flag is off keeps its
        /// link; a side with no neighbor is cleared only when acceptsNull is on.
        /// </summary>
        public void RefreshNavigation()
        {
            GetSelectables();

            // Reading every settings first, so cannotBeTargeted is known for all of them.
            Dictionary<Selectable, SelectableSettings> settings = new();
            foreach (Selectable selectable in selectables)
            {
                NavigationSettings navigationSettings = selectable.GetComponent<NavigationSettings>();
                settings[selectable] = navigationSettings != null ? navigationSettings.ReadSettings() : new SelectableSettings();
            }

            List<Selectable> targets = selectables.Where(s => !settings[s].cannotBeTargeted).ToList();

            foreach (Selectable selectable in selectables)
            {
                SelectableSettings selectableSettings = settings[selectable];
                List<Selectable> others = targets.Where(s => s != selectable).ToList();
                Navigation navigation = selectable.navigation;
                navigation.mode = Navigation.Mode.Explicit;

                if (selectableSettings.acceptsLeftAssignments)
                    navigation.selectOnLeft = Pick(selectable, Sides.Left, others, selectableSettings, navigation.selectOnLeft);
                if (selectableSettings.acceptsTopAssignments)
                    navigation.selectOnUp = Pick(selectable, Sides.Top, others, selectableSettings, navigation.selectOnUp);
                if (selectableSettings.acceptsRightAssignments)
                    navigation.selectOnRight = Pick(selectable, Sides.Right, others, selectableSettings, navigation.selectOnRight);
                if (selectableSettings.acceptsBottomAssignments)
                    navigation.selectOnDown = Pick(selectable, Sides.Bottom, others, selectableSettings, navigation.selectOnDown);

                selectable.navigation = navigation;

                if (addSavers)
                {
                    selectable.AddSaver(others.ToArray(), saverSideFavor);
                }
            }
        }

        private Selectable Pick(Selectable selectable, Sides side, List<Selectable> others, SelectableSettings selectableSettings, Selectable current)
        {
            Selectable best = selectable.GetBestNeighbor(side, others, selectableSettings.leanValue, distanceLimiter);

            return best != null || selectableSettings.acceptsNull ? best : current;
        }
    }
}
