/*
 * On Start, gives this object and its children one shared random look. A single animation name is
 * played on every child Animator, and one flipX and one flipY coin toss is applied to all child
 * SpriteRenderers. Only the first renderer found gets a random sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomizeVisualsOnStart : MonoBehaviour
{
    [SerializeField] private List<string> animationOptions;
    [SerializeField] private bool randomFlipX = true;
    [SerializeField] private bool randomFlipY;
    [SerializeField] private List<Sprite> spriteOptions;

    private void Start()
    {

        Animator[] animators = GetComponentsInChildren<Animator>();

        // Choose random animation name
        if (animationOptions != null && animationOptions.Count > 0)
        {
            string randomAnimation = animationOptions[Random.Range(0, animationOptions.Count)];

            foreach (Animator animator in animators)
            {
                // Start at beginning of animation
                animator.Play(randomAnimation);
            }
        }

        SpriteRenderer[] atorRenderers = GetComponentsInChildren<SpriteRenderer>();

        // Integer Random.Range excludes the upper bound, so each is a 0-or-1 coin toss made once
        // for all renderers.
        bool activeFlipX = Random.Range(0, 2) == 0;
        bool activeFlipY = Random.Range(0, 2) == 0;

        foreach (SpriteRenderer spriteRenderers in atorRenderers)
        {
            if (randomFlipX)
            { spriteRenderers.flipX = activeFlipX; }
            if (randomFlipY)
            { spriteRenderers.flipY = activeFlipY; }
        }

        // Choose random sprite
        if (spriteOptions != null && spriteOptions.Count > 0)
        {
            var renderer = atorRenderers[0];
            renderer.sprite = spriteOptions[Random.Range(0, spriteOptions.Count)];
        }
    }
}
