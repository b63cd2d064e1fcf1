/*
 * Shows one equipped-relic slot. LoadRelic stores the relic, plays a punch, and shows the relic's
 * sprite, or a placeholder image when the relic is null.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class RelicSlot : MonoBehaviour
{
    public Button button;
    public Image sprite, nullImage;
    public Relic relic;

    void Start() {
    }


    public void LoadRelic(Relic relic)
    {
        this.relic = relic;
        ClickAnimation();
        
        if (this.relic == null)
        {
            sprite.enabled = false;
            nullImage.enabled = true;
        }
        else
        {
            sprite.enabled = true;
            nullImage.enabled = false;
            sprite.sprite = relic.relicSprite;

        }
    }

    public void SelectSlot(int slot)
    {
        
    }

    public void ClickAnimation()
    {
        // Killing the tween and resetting the scale to one keeps an interrupted punch from leaving
        // a partial scale. This punch runs on scaled time.
        DOTween.Kill(transform);
        transform.localScale = Vector3.one;
        transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.1f);
    }
}
