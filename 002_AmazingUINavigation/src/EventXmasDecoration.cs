/*
 * Decoration that, each time it is enabled and randomVisualsAtStart is set, picks a random
 * VisualPack and applies it through SetVisuals. The pack's sprite goes to the main renderer, its
 * color becomes the glow particles' start color, and any Animator restarts its current state. A
 * missing renderer, particle system or Animator is skipped, and the applied pack stays readable
 * through visualPack.
 */
using DG.Tweening;
using Entidades.BeforeRefactor;
using System.Collections.Generic;
using UnityEngine;

public class EventXmasDecoration : MonoBehaviour
{
    [SerializeField] private List<VisualPack> visualPacks;

    [SerializeField] private SpriteRenderer mainVisual;

    [SerializeField] private ParticleSystem glowPS; 

    [SerializeField] private bool randomVisualsAtStart = true;

    private Animator animator;

    public VisualPack visualPack { get; private set; }

    private void OnEnable()
    {
        if (!randomVisualsAtStart)
            return;

        if(visualPacks.Count < 1) 
            return;

        // The integer Random.Range excludes its upper bound, so the index always falls within the
        // list.
        SetVisuals(visualPacks[Random.Range(0, visualPacks.Count)]);
    }

    public void SetVisuals(VisualPack visualPack)
    {
        this.visualPack = visualPack;

        if (mainVisual)
        {
            mainVisual.sprite = visualPack.sprite;
        }

        if(glowPS)
        {
            var main = glowPS.main;
            main.startColor = visualPack.color;
        }

        animator = GetComponent<Animator>();
        if (animator)
        {
            // Restarting layer 0 at a random normalized time puts several copies of this
            // decoration out of step with each other.
            animator.Play(0, 0, Random.Range(0f, 1f));
        }
    }

    [System.Serializable]
    public class VisualPack
    {
        public Sprite sprite;
        public Color color;
    }
}
