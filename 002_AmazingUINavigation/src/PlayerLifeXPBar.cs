/*
 * Drives the player's HP and XP slider bars. Setup must run first: it caches the player from
 * GameManager, shows the portrait child for its character, and fills both bars. Update then
 * refreshes them every frame.
 */
using UnityEngine;

public class PlayerLifeXPBar : MonoBehaviour
{
    [SerializeField] Player player;

    public GameObject characters;
    
    public SliderBar lifeSlider;
    public SliderBar xpSlider;

    public void Setup()
    {
        player = GameManager.Instance.player;

        foreach (Transform child in characters.transform)
        {
            child.gameObject.SetActive(false);
        }

        // The child's sibling index must match the numeric value of the character's enum.
        characters.transform.GetChild((int)player.character.characterEnum).gameObject.SetActive(true);
        
        UpdateHP();
        UpdateXP();
    }

    private void Update()
    {
        UpdateHP();
        UpdateXP();
    }

    public void UpdateHP()
    {
        // The fill value is current HP over the HP stat's Value, and the label shows both as
        // "current/max".
        lifeSlider.UpdateSlider(player.status.currentHp / player.status.status.HP.Value, $"{player.status.currentHp}/{player.status.status.HP.Value}");
    }

    public void UpdateXP()
    {
        xpSlider.UpdateSlider(PlayersManager.Instance.GetXPSliderValue(), $"Lvl {PlayersManager.Instance.level}");
    }
}
