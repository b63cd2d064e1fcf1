using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace I2.Loc
{
	// To use this component, attach it to a Dropdown in the Scene.
	// This script sets the Dropdown options with the language names from the source
	// and will change the Language everytime a new option is selected
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
		void OnEnable()
		{
			var dropdown = GetComponent<TMP_Dropdown>();
			if (dropdown == null) return;

			string currentLanguage = LocalizationManager.CurrentLanguage;

            if (LocalizationManager.Sources.Count == 0)
            {
                LocalizationManager.UpdateSources();
            }

            List <string> Languages = LocalizationManager.GetAllLanguages(true);

			//Set all language names as drop down options
			dropdown.ClearOptions();
			dropdown.AddOptions(Languages);
			dropdown.RefreshShownValue();

			//Set the Dropdown value to the current Language
			dropdown.value = Languages.IndexOf(currentLanguage);

			//Add OnValueChanged if it was not already added
			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			// The RemoveListener just above keeps repeated enables from attaching this handler
			// twice.
			dropdown.onValueChanged.AddListener(OnValueChanged);
		}

		// Callback of the Dropdown OnValueChange
		void OnValueChanged( int index )
		{
            var dropdown = GetComponent<TMP_Dropdown>();
			// A negative index falls back to the first option so options[index] stays in range.
			if (index < 0)
			{
				index = 0;
				dropdown.value = index;
				
			}

			Debug.Log(dropdown.options[index].text);
			// The option text is used as the language name, so the options must stay as filled
			// from GetAllLanguages in OnEnable.
			LocalizationManager.CurrentLanguage = dropdown.options[index].text;
		}

	}

}
