/*
 * Snake-like item trail for one player: Setup fills a position history, Update records new
 * positions and spaces followers evenly along them, taking damage drops the last follower, and
 * touching a basket hands over the whole queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemQueue : MonoBehaviour
{
    [SerializeField] private Vector2 positionOffset;
    [SerializeField] private int maxPositions = 120;
    [SerializeField] private float distanceThreshold = .1f;
    [SerializeField] private int maxFollowers = 3;
    private List<Vector2> savedPositions;
    public Player player {get; private set;}
    private Transform target;
    private List<ItemQueueFollower> followers;

    public void Setup(Player player)
    {
        // With no player nothing is assigned, so target stays null and Update does nothing.
        if (!player) { return; }

        this.player = player;

        FollowNearestPlayerOnEnable followNearestPlayerOnEnable = GetComponent<FollowNearestPlayerOnEnable>();
        if (followNearestPlayerOnEnable)
        {
            followNearestPlayerOnEnable.ForceTarget(player.transform);
            followNearestPlayerOnEnable.enabled = true;
        }
        player.onGetDamage.AddListener(RemoveLast);
        target = player.transform;

        savedPositions = new List<Vector2>();
        // Pre-filling all maxPositions slots keeps the list a fixed length, so GetPosition indexes
        // are valid from the first frame.
        for (int i = 0; i < maxPositions; i++)
        {
            savedPositions.Add(target.position);
        }
        followers = new List<ItemQueueFollower>();
    }

    private void Update()
    {
        if (target == null) { return; }

        transform.position = target.position;

        // A position is recorded only after the player moves at least distanceThreshold from the
        // newest entry, so standing still keeps the followers where they are.
        if (Vector2.Distance(target.position, savedPositions[0]) < distanceThreshold)
        {
            return;
        }

        savedPositions.Insert(0, target.position);
        savedPositions.RemoveAt(savedPositions.Count - 1);
        // Follower i aims at the fraction (i+1)/(maxFollowers+1) of the history; with 3 followers
        // and 120 positions, that is indices 30, 60 and 90.
        for (int i = 0; i < followers.Count && i < maxFollowers; i++)
        {
            followers[i].SetTargetPosition(GetPosition((i+1f)/(maxFollowers+1f)));
        }
    }

    public Vector2 GetPosition(float percent)
    {
        var index = Mathf.RoundToInt(savedPositions.Count * percent);
        return savedPositions[index] + positionOffset;
    }

    public bool AddFollower(ItemQueueFollower itemQueueFollower)
    {
        // The newest follower goes to the front; once there are more than maxFollowers, the oldest
        // one at the end is sent back to the map. This method always returns true.
        followers.Insert(0, itemQueueFollower);

        if (followers.Count > maxFollowers)
        {
            var follower = followers[followers.Count - 1];
            follower.ReturnToMap();
            followers.Remove(follower);
        }

        return true;
    }

    public void RemoveLast(DamageInfo damageInfo)
    {
        if (followers.Count > 0)
        {
            var follower = followers[followers.Count - 1];
            follower.ReturnToMap();
            followers.Remove(follower);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (followers.Count < 1) { return; }

        ItemQueueBasket basket = collision.GetComponent<ItemQueueBasket>();
        if (!basket) { return; }

        // The basket receives the current list, and this queue starts a new, empty one.
        basket.ScoreQueue(followers);
        followers = new List<ItemQueueFollower>();
    }

    private void OnDisable()
    {
        if(player)
        player.onGetDamage.RemoveListener(RemoveLast);
    }
}
