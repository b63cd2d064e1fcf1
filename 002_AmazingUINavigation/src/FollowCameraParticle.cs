using UnityEngine;

public class FollowCameraParticle : MonoBehaviour
{
    public Transform cameraTransform;
    void Start()
    {
        // Caches the main camera once at startup.
        cameraTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the particles centred on the camera so they fill the screen wherever it moves.
        transform.position = cameraTransform.position;
    }
}
