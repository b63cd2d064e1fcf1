/*
 * Builds one TraitInfo panel per trait from DataCarrier once at Start and selects the close button
 * whenever the canvas is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class TraitInfoCanvas : MonoBehaviour
{
    public TraitInfo traitInfoPrefab;
    public Transform traitInfoContainer;
    public Button closeButton;

    private void OnEnable()
    {
        // Clearing first makes the EventSystem send a fresh select to the button even if it was
        // already selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
    }

    void Start()
    {
        foreach (Trait trait in Singleton<DataCarrier>.Instance.characterInfo.traits)
        {
            Instantiate(traitInfoPrefab, traitInfoContainer).Setup(trait);
        }
    }
}
