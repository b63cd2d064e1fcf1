/*
 * Swaps an enemy's sprite according to the HP fraction returned by its status. spriteStates is
 * read in order: the first state whose maxThreshold is below the current value wins, and the last
 * state's sprite is the fallback. This makes the list work as descending thresholds, from
 * healthiest to most damaged. The change particles play only when the sprite actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteStateByHP : MonoBehaviour
{
    public List<SpriteValueState> spriteStates;
    public SpriteRenderer mainRenderer;
    public ParticleSystem stateChangePS; 

    private Enemy enemy;
    private float alphaValue;

    [System.Serializable]
    public class SpriteValueState
    {
        public Sprite sprite;
        [Range(0f, 1f)]
        public float maxThreshold;
    }

    private void Awake()
    {
        // Without a renderer or a state list the component switches itself off and never looks up
        // the enemy.
        if (!mainRenderer || spriteStates == null)
        {
            enabled = false;
            return;
        }

        enemy = GetComponent<Enemy>();
    }

    private void Start()
    {
        // Starting at -1 keeps the first call from taking the unchanged-value early return.
        alphaValue = -1;
        UpdateSpriteState();
    }

    public void UpdateSpriteState()
    {
        // Skips all work while the HP fraction is unchanged since the last call.
        if (alphaValue == enemy.status.GetHPAlphaValue()) return;

        alphaValue = enemy.status.GetHPAlphaValue();

        Sprite currentStateSprite = spriteStates[spriteStates.Count- 1].sprite;

        for (int i = 0; i < spriteStates.Count; i++)
        {
            if (alphaValue > spriteStates[i].maxThreshold)
            {
                // Update only the needed sprite value in the main property
                currentStateSprite = spriteStates[i].sprite;
                break;
            }
        }

        if (mainRenderer.sprite != currentStateSprite && stateChangePS)
        {
            stateChangePS.Play();
        }

        mainRenderer.sprite = currentStateSprite;
    }

    public void DivideValues()
    {
        // Spreads thresholds evenly. With 3 states, step is 0.25 and thresholds become 0.75, 0.5
        // and 0.25, so HP 0.6 picks the second sprite and HP 0.2 falls back to the last.
        float step = 1f / (spriteStates.Count + 1);

        for (int i = 0; i < spriteStates.Count; i++)
        {
            spriteStates[i].maxThreshold = Mathf.Clamp01(1f - (i + 1) * step);
        }
    }
}
