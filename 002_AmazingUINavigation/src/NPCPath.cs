/*
 * Holds a list of transforms assigned in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCPath : MonoBehaviour
{
    public List<Transform> pathways;
}
