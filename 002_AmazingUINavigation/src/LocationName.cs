/*
 * Shows a location label after a delay and later fades it out, and can set its text to the current
 * stage's localized name.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocationName : MonoBehaviour
{
    public TextMeshProUGUI locationName;
    public float delay = 3;
    public float fade = 3;
    public float duration = 3;
    public bool getName = true;

    IEnumerator Start()
    {
        locationName.DOFade(0,0);

        yield return new WaitForSeconds(delay);
        if (getName)
            locationName.text = I2.Loc.LocalizationManager.GetTranslation(Singleton<GameManager>.Instance.stage.stageName);

        locationName.DOFade(1f, fade);

        // This wait starts when the fade-in starts. With the defaults, the text is hidden until 3
        // s, fully shown at 6 s and gone at 9 s.
        yield return new WaitForSeconds(duration);

        locationName.DOFade(0f, fade);
    }
}
