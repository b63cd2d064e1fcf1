using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelroVik.AmazingUINavigation.Examples
{
    public class InventorySystemEmulator : MonoBehaviour
    {
        public GameObject inventoryGrid;
        public GameObject slotPrefab;

        public AmazingUINavigation amazingUINavigation;

        bool coolingDown = false;

        // Update is called once per frame
        void Update()
        {
            // The 0.2 second cooldown limits rebuilds triggered by held or repeated keys.
            if (coolingDown) return;
            
            if(Input.GetKeyDown(KeyCode.G))
            {
                // Navigation is rebuilt right after the change, so the new slot is linked before
                // the next input.
                Instantiate(slotPrefab, inventoryGrid.transform);
                amazingUINavigation.RefreshNavigation();
                StartCoroutine(Cooldown());
            }

            if(Input.GetKeyDown(KeyCode.F))
            {
                // Objects tagged test1 are never destroyed, so some slot always remains
                // selectable.
                if(EventSystem.current == null || EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.CompareTag("test1")) return;
                
                // Destroy takes effect at frame end, so the slot is deactivated first: the refresh
                // below leaves it out and links its neighbours to each other.
                GameObject slot = EventSystem.current.currentSelectedGameObject;
                slot.SetActive(false);
                Destroy(slot);
                amazingUINavigation.RefreshNavigation();
                StartCoroutine(Cooldown());
            }
        }

        IEnumerator Cooldown()
        {
            coolingDown = true;
            yield return new WaitForSeconds(0.2f);
            coolingDown = false;
        }
    }
}
