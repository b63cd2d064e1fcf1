/*
 * One NPC cell in the bestiary grid: Inicializar stores the page and NPC and draws the sprite, or
 * a black noneImage for an entry that fails Valid(). Hover and click both push the NPC into the
 * page's info panel and play a short punch-scale.
 */
using CLUtils.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BestiaryNPCUIItem : MonoBehaviour
{
    public Button button;
    private BestiaryMenuPage manager;
    private NpcGlossaryElement npc;
    public Image image;
    public Sprite noneImage;

    public void Inicializar(NpcGlossaryElement npc, BestiaryMenuPage bestiaryMenuPage)
    {
        manager = bestiaryMenuPage;
        this.npc = npc;

        image.sprite = npc.Valid() ? npc.npcSprite : noneImage;
        image.color = npc.Valid() ? Color.white : Color.black;
        image.SetNativeSize();
    }

    public void HoverRelic()
    {
        button.Select();

        manager.SelectNpc(npc);

        ClickAnimation();
    }

    public void ClickRelic()
    {
        manager.SelectNpc(npc);
        ClickAnimation();
    }

    public void ClickAnimation()
    {
        // DOComplete finishes any running tween first so quick repeats don't stack;
        // SetUpdate(true) runs the punch on unscaled time.
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(-0.05f, -0.05f, -0.05f), 0.1f, 10, 1).SetUpdate(true);
    }
}
