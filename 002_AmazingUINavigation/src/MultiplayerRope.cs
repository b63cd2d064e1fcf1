/*
 * Ties the first two players together once the game starts. A DistanceJoint2D limits how far apart
 * they can get, and a two-point LineRenderer draws the rope between their centers each frame.
 */
using UnityEngine;

public class MultiplayerRope : MonoBehaviour
{
    LineRenderer lineRenderer;
    public float distanciaMaxima = 5f; // ajuste conforme o layout do seu jogo
    DistanceJoint2D joint;
    bool multiplayer;

    private void Awake()
    {
        Singleton<GameManager>.Instance.onStartGame.AddListener(Started);
    }

    void Started()
    {
        if (Singleton<PlayersManager>.Instance.playerList.Count == 1)
        {
            // With a single player, the component turns itself off and no joint is made.
            enabled = false;
            return;
        }

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = 2;

        joint = Singleton<PlayersManager>.Instance.playerList[0].gameObject.AddComponent<DistanceJoint2D>();
        joint.connectedBody = Singleton<PlayersManager>.Instance.playerList[1].rb;

        // Max-distance-only lets the players come closer freely but not move farther apart than
        // distanciaMaxima. With auto-configure off, the distance is not taken from their current
        // separation.
        joint.maxDistanceOnly = true;
        joint.distance = distanciaMaxima;
        joint.autoConfigureDistance = false;
        joint.autoConfigureConnectedAnchor = false;
        joint.anchor = Vector2.zero;
        joint.connectedAnchor = Vector2.zero;

        multiplayer = true;
    }

    void Update()
    {
        if (!multiplayer)
            return;

        // Atualiza a corda
        lineRenderer.SetPosition(0, Singleton<PlayersManager>.Instance.playerList[0].center.position);
        lineRenderer.SetPosition(1, Singleton<PlayersManager>.Instance.playerList[1].center.position);
    }
}
