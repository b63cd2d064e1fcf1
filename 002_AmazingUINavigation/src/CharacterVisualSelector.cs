/*
 * Shows one child visual of this object, chosen by index, after hiding all children and resetting
 * their Image colors to white; every child needs an Image component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterVisualSelector : MonoBehaviour
{
    private void Awake()
    {

    }

    public void Setup(CharacterEnum character)
    {
        Reset();
        Setup((int)character);
    }

    public void Setup(int character)
    {
        Reset();
        // Child order must match the enum values; for example, character 2 shows the third child.
        transform.GetChild(character).gameObject.SetActive(true);
    }

    public void SetColor(Color color)
    {
        foreach (Transform child in transform)
        {
            child.GetComponent<Image>().color = color; // Define a cor
        }
    }

    public void Reset()
    {
        foreach (Transform child in transform)
        {
            if (child != this.transform)
            {
                child.gameObject.SetActive(false);
                child.GetComponent<Image>().color = Color.white; //Reseta a cor
            }
        }
    }
}
