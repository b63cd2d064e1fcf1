/*
 * Base class for pickups. It caches the collider and sprite renderer, moves toward target each
 * frame once target is set, and applies every BaseEffect in effects when close enough. Subclasses
 * override Update, ApplyItem and CanGet to change how and when pickup happens. With
 * checkGroundPosition set, enabling the object also starts a coroutine that nudges it toward the
 * world origin until the GameManager reports the position as valid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeReference]
    public List<BaseEffect> effects = new List<BaseEffect>();
    [HideInInspector] public Collider2D col;
    [HideInInspector] public SpriteRenderer spriteRenderer;
    public Actor target;
    public bool checkGroundPosition;
    public float speedToPlayer = 5f;
    public float moveStep = 0.1f;
    public float checkInterval = 0.05f;
    
    public virtual void Awake()
    {
        col = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    
    public virtual void Update()
    {
        if (target == null)
            return;

        // The step is frame-rate independent. At speed 5 and a 0.02 second frame, the item moves
        // 0.1 units.
        float step = speedToPlayer * Time.deltaTime;
        
        transform.position = Vector3.MoveTowards(transform.position, target.center.position, step);

        // A squared distance under 0.01 means within 0.1 units. ApplyItem keeps firing every frame
        // until an override clears target or removes the object.
        if ((transform.position - target.center.position).sqrMagnitude < 0.01f)
        {
            ApplyItem();
        }
    }
    
    public virtual void ApplyItem()
    {
        if (target == null)
            return;
        
        foreach (BaseEffect effect in effects)
        {
            effect.Apply(target);
        }
    }
    
    /// <summary>
    /// This overload applies effects to a given player directly and ignores target. QuestItem uses
    /// it for collision pickup.
    /// </summary>
    public virtual void ApplyItem(Player player)
    {
        if (player == null)
            return;
        
        foreach (BaseEffect effect in effects)
        {
            effect.Apply(player);
        }
    }

    public virtual bool CanGet()
    {
        return true;
    }
    
    public virtual void OnEnable()
    {
        if (checkGroundPosition)
            StartCoroutine(CheckGroundPosition());
    }
    
    private IEnumerator CheckGroundPosition()
    {
        while (!Singleton<GameManager>.Instance.IsPositionValid(transform.position, 0.1f))
        {
            Debug.Log(2);
            // Moves toward the world origin. From (3,4) the direction is (-0.6,-0.8), so one step
            // of 0.1 lands at (2.94,3.92).
            Vector3 dir = (Vector3.zero - transform.position).normalized;
            transform.position += dir * moveStep;

            yield return new WaitForSeconds(checkInterval);
        }
    }
}
