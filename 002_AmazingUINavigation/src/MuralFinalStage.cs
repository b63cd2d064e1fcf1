using System.Collections.Generic;
using UnityEngine;

public class MuralFinalStage : MonoBehaviour
{
    public List<GameObject> characters = new();
    // Start is called before the first frame update

    private void Start()
    {
        // Index 0 must be the Akari figure and index 1 the LiuKong figure. The list needs at least
        // two entries. A character stays hidden until its save flag is true.
        characters[0].SetActive(SaveManager.LoadBool("Akari", false));
        characters[1].SetActive(SaveManager.LoadBool("LiuKong", false));
    }
}
