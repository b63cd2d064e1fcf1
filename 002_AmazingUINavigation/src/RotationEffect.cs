using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Visual of a stacking marker: one stack object per stack, spread evenly on a circle that keeps
/// turning.
/// </summary>
public class RotationEffect : MonoBehaviour
{
    public GameObject stackPrefab;
    public float radius = 0.3f;
    public float rotationSpeed = 180f;

    List<GameObject> stackObjects = new List<GameObject>();

    void Update()
    {
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }

    public void SpawnStacks(int stacks)
    {
        while (stackObjects.Count < stacks && stackPrefab != null)
        {
            stackObjects.Add(Instantiate(stackPrefab, transform));
        }
        for (int i = 0; i < stackObjects.Count; i++)
        {
            bool active = i < stacks;
            stackObjects[i].SetActive(active);
            if (!active) continue;
            float angle = 360f * i / stacks * Mathf.Deg2Rad;
            stackObjects[i].transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
        }
    }
}
