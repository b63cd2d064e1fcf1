/*
 * Enemy counterpart of the NPC cell: Inicializar must run before hover or click, which pass the
 * stored entry to SelectMonster on the owning page.
 */
using CLUtils.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BestiaryUIItem : MonoBehaviour
{
	public Button button;

	private BestiaryMenuPage manager;

	private EnemyGlossaryElement beast;

	public Image image;

	public Sprite noneImage;

	public void Inicializar(EnemyGlossaryElement beast, BestiaryMenuPage bestiaryMenuPage)
	{
		manager = bestiaryMenuPage;
		this.beast = beast;
		image.sprite = (beast.Valid() ? beast.enemySprite : noneImage);
		image.color = (beast.Valid() ? Color.white : Color.black);
		image.SetNativeSize();
	}

	public void HoverRelic()
	{
		// Hover also takes selection, so pointer and controller focus stay on the same cell.
		button.Select();
		manager.SelectMonster(beast);
		ClickAnimation();
	}

	public void ClickRelic()
	{
		manager.SelectMonster(beast);
		ClickAnimation();
	}

	public void ClickAnimation()
	{
		base.transform.DOComplete();
		base.transform.DOPunchScale(new Vector3(-0.05f, -0.05f, -0.05f), 0.1f, 10, 1f).SetUpdate(isIndependentUpdate: true);
	}
}
