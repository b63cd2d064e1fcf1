/*
 * Drives one character button in a selection list. UpdateCharacter sets its element icon, name and
 * portrait tint from a Character. A locked character that is not enabled hides the button, and a
 * locked but enabled one shows as a black portrait named "????". ClickAnimation plays a short
 * punch, and ToggleState switches the toggle on.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

public class BotaoPersonagemUI : MonoBehaviour
{
    public Element element;
    public List<Sprite> elementSprites = new List<Sprite>();
    public Image elementImage;
    public TextMeshProUGUI characterNameText;
    public Toggle toggle;
    public CharacterVisualSelector characterVisualSelector;
    public Vector3 initialScale;

    public void Awake()
    {
        toggle = GetComponent<Toggle>();
        initialScale = transform.localScale;
    }

    void Start() {
    }
    
    public void ClickAnimation()
    {
        // DOComplete finishes any running tween first, so rapid clicks don't stack punches and
        // drift the scale. SetUpdate(true) lets it play while timeScale is zero.
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(-0.05f, -0.05f, -0.05f), 0.1f).SetUpdate(true);        
    }
    
    public void ToggleState()
    {
        toggle.isOn = true;
    }

    public void UpdateCharacter(Character character, int index)
    {
        // The sprite list is indexed by the element's enum value, so it needs one entry per
        // element. Locked characters overwrite this with entry 0 below.
        elementImage.sprite = elementSprites[(int)character.characterElement];
        
        if (!character.unlocked)
        {
            if (!character.IsEnabled())
            {
                gameObject.SetActive(false);
                return;
            }
            
            characterVisualSelector.Setup(index);
            characterVisualSelector.SetColor(Color.black);
            characterNameText.text = "????";
            elementImage.sprite = elementSprites[0];
            
        }
        else
        {
            gameObject.SetActive(true);

            characterVisualSelector.Setup(index);
            characterVisualSelector.SetColor(Color.white);
            characterNameText.text = LocalizationManager.GetTranslation(character.characterName);
        }
    }
}
