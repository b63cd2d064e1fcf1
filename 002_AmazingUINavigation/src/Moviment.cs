/*
 * Empty base class that the movement components here derive from.
 */
using UnityEngine;

public class Moviment : MonoBehaviour
{
}
