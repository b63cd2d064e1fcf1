/*
 * Component with empty Start and Update methods and no fields or state.
 */
using DG.Tweening;
using UnityEngine;

public class NewSquadMemberMenu : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
