/*
 * Binds a boss health bar to one Enemy. Setup fills in the name, portrait and a full bar, then
 * subscribes to the enemy's death and damage events. Update tracks HP every frame, damage makes
 * the bar punch, and death unsubscribes and destroys the bar.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossHpBar : MonoBehaviour
{
    [Header("Info")]
    public Enemy owner;

    [Header("UI Elements")]
    public Image lifeBar;
    public Image lifeBarBack;
    public TextMeshProUGUI bossName;
    public Image bossPortrait;

    public void Setup(Enemy owner)
    {
        this.owner = owner;
        lifeBar.fillAmount = 1f;
        bossName.text = LocalizationManager.GetTranslation(owner.actorInfo.NameKey);
        bossPortrait.sprite = owner.actorInfo.portraitSprite;

        owner.onDeath.AddListener(OnDeath);
        owner.status.onGetDamage.AddListener(OnGetDamage);
    }
    private void OnDeath(Actor arg0)
    {
        owner.onDeath.RemoveListener(OnDeath);
        owner.status.onGetDamage.RemoveListener(OnGetDamage);
        Destroy(gameObject);
    }
    void Update()
    {
        if (owner == null)
            return;

        lifeBar.fillAmount = owner.status.GetHPAlphaValue();
        // The back bar closes deltaTime*7 of the gap per frame, about 12% at 60 fps, so it trails
        // behind the instant front bar after a hit.
        lifeBarBack.fillAmount = Mathf.Lerp(lifeBarBack.fillAmount, owner.status.GetHPAlphaValue(), Time.deltaTime * 7);
    }
    public void OnGetDamage(float dmg, Actor actor)
    {
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(0.02f, 0.02f, 0.02f), 0.1f, 10, 1);
    }
}
