/*
 * Hides this object by setting its scale to zero while B is held. While V is held, it reloads the
 * active scene every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TurnOffCanvas : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKey(KeyCode.B))
        {
            gameObject.transform.localScale = Vector3.zero;
        }

        if (Input.GetKey(KeyCode.V))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
