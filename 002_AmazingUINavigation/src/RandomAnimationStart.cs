using UnityEngine;

public class RandomAnimationStart : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();

        if (animator != null)
        {
            // Pega o clipe atual (assumindo o layer 0)
            AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);

            if (clipInfo.Length > 0)
            {
                string clipName = clipInfo[0].clip.name;
                // Chooses a start time in seconds within the state's length; for a 2 second clip
                // it lies between 0 and 2.
                float startTime = Random.Range(0f, animator.GetCurrentAnimatorStateInfo(0).length);

                // Força a animação a tocar da posição sorteada
                animator.Play(clipName, 0, startTime);
            }
        }
    }
}
