/*
 * Shows a two-column, scrollable list of trait panels, filled from DataCarrier on every enable.
 * The first enable instantiates one TraitInfoNew per trait, alternating between the left and right
 * groups; later enables reuse those panels and rerun Setup, hiding any whose trait has no visible
 * characters. The content height is then set from the number of panels shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TraitInfoCanvasNew : MonoBehaviour
{
    [Header("Info Box")]
    public TraitInfoNew traitInfoPrefab;
    public Transform leftGroup;
    public Transform rightGroup;

    [Header("Other")]
    public ScrollRect scrollRect;
    public GameObject scrollHandle;
    public RectTransform contentRect;
    public Button closeButton;

    List<TraitInfoNew> traitInfoList;

    private void Awake()
    {
        // Normalized position 1 is the top, so the list opens scrolled to its start.
        scrollRect.verticalNormalizedPosition = 1;
    }

    private bool initiated = false;
    private void OnEnable()
    {
        // Cleared first so the scroll handle gets a fresh select event.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(scrollHandle);

        var traits = Singleton<DataCarrier>.Instance.characterInfo.traits;
        int displayedCount = 0;

        if (!initiated)
        {
            traitInfoList = new List<TraitInfoNew>();
            for (int i = 0; i < traits.Count; i++)
            {
                // Even indices go left and odd right, so traits 0, 2, 4 form the left column.
                TraitInfoNew newInfo = Instantiate(traitInfoPrefab, (i % 2 == 0) ? leftGroup : rightGroup);
                traitInfoList.Add(newInfo);
                bool shouldDisplay = newInfo.Setup(traits[i]);
                newInfo.gameObject.SetActive(shouldDisplay);
                if (shouldDisplay)
                {
                    displayedCount++;
                }
            }

            // The object referenced as traitInfoPrefab is deactivated after cloning; clones keep
            // the state set above.
            traitInfoPrefab.gameObject.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, ContentHeight(displayedCount));
            initiated = true;
        }
        else
        {
            // If the first build made no panels there is nothing to refresh.
            if (traitInfoList.Count < 1)
            {
                return;
            }

            for (int i = 0; i < traits.Count; i++)
            {
                // Reuses panels by index modulo the list size, matching the order of the first
                // build.
                TraitInfoNew newInfo = traitInfoList[i % traitInfoList.Count];
                bool shouldDisplay = newInfo.Setup(traits[i]);
                newInfo.gameObject.SetActive(shouldDisplay);
                if (shouldDisplay)
                {
                    displayedCount++;
                }
            }

            traitInfoPrefab.gameObject.SetActive(false);
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, ContentHeight(displayedCount));
        }
    }

    /// <summary>
    /// Each row holds two panels and is 140 units high: 5 shown panels give ceil(2.5) = 3 rows, so
    /// 420.
    /// </summary>
    private float ContentHeight(int count)
    {
        return 140f * Mathf.CeilToInt(count / 2f);
    }
}
