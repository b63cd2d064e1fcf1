/*
 * Drives the title screen. Buttons ignore input until FinishInitial clears initialAnim. Play then
 * raises onPlay, hides the buttons and starts the end animation, and FinishEnd loads the intro
 * cinematic on first open or the menu otherwise. Two independent loops decorate the screen: a
 * coroutine that shows one random fish at a time, and a self-rescheduling Invoke chain that spawns
 * birds and tweens them across with DOTween. Start also saves the Steam persona name as nickName,
 * which the statistics code reads later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HeavenStudio;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TitleScreenManager : MonoBehaviour {
    public GameObject buttonsParent;
    public GameObject endAnim;
    /// <summary>
    /// Starts true so every button is blocked until FinishInitial runs. Play sets it back to true,
    /// so a second press does nothing.
    /// </summary>
    private bool initialAnim = true;

    public TextMeshProUGUI pressStart;
    public List<GameObject> fishs = new List<GameObject>();

    public float minSpawnInterval = 1f;
    public float maxSpawnInterval = 3f;
    public float spawnOffset = 500f;

    [Header("Configurações do Spawn")]
    public GameObject birdPrefab; // Prefab do pássaro
    [Header("Referência do Pai")]
    public Transform birdParent;

    [Header("Configurações do Pássaro")]
    public float minHeight = -200f;
    public float maxHeight = 200f;
    public float minSpeed = 2f;
    public float maxSpeed = 5f;

    public UnityEvent onPlay;


    private void Start() {
        StartCoroutine(SwitchObjectsRoutine());
        ScheduleNextSpawn();
        PlayerPrefs.SetString("nickName", SteamFriends.GetPersonaName());
    }
    
    public void Play() {
        if (initialAnim) {
            return;
        }
        
        onPlay?.Invoke();
        
        buttonsParent.SetActive(false);
        endAnim.SetActive(true);
        initialAnim = true;
    }

    public void Discord() {
        if (initialAnim) {
            return;
        }
        Application.OpenURL("https://discord.gg/example-invite");
    }
    
    public void OpenQQ() {
        if (initialAnim) {
            return;
        }
        
        Application.OpenURL("https://qm.qq.com/q/example-group");
    }

    public void Quit() {
        if (initialAnim) {
            return;
        }
        Application.Quit();
    }

    public void FinishInitial() {
        initialAnim = false;
    }

    public void FinishEnd() {
        var firstOpen = SaveManager.LoadBool("firstOpen");

        if (!firstOpen) {
            SceneManager.LoadScene("InitialCinematic");
            return;
        }

        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Every 2 to 5 seconds, hides all fish and shows one picked at random.
    /// </summary>
    private IEnumerator SwitchObjectsRoutine() {
        while (true) {
            foreach (var obj in fishs) {
                if (obj != null)
                    obj.SetActive(false);
            }

            var randomObject = fishs.GetRandomElement();
            randomObject.SetActive(true);

            // Espera um tempo aleatório
            yield return new WaitForSeconds(Random.Range(2f, 5f));
        }
    }

    private void ScheduleNextSpawn()
    {
        float randomSpawnTime = Random.Range(minSpawnInterval, maxSpawnInterval);
        // SpawnBird calls this again at its end, so spawns continue at intervals between
        // minSpawnInterval and maxSpawnInterval.
        Invoke("SpawnBird", randomSpawnTime);
    }

    private void SpawnBird()
    {
        // Picks the left or right edge, since Random.Range(0, 2) with ints returns 0 or 1.
        float spawnX = Random.Range(0, 2) == 0 ? -spawnOffset : spawnOffset;
        float randomY = Random.Range(minHeight, maxHeight);
        Vector2 spawnPosition = new Vector2(spawnX, randomY);

        GameObject bird = Instantiate(birdPrefab, birdParent);
        bird.GetComponent<RectTransform>().anchoredPosition = spawnPosition;

        FlipSprite(bird, spawnX);
        MoveBird(bird, spawnX);

        ScheduleNextSpawn();
    }

    /// <summary>
    /// Birds starting on the left get a negative X scale, which mirrors them horizontally.
    /// </summary>
    private void FlipSprite(GameObject bird, float spawnX)
    {
        Image spriteRenderer = bird.GetComponent<Image>();
        
        if (spawnX > 0)
            spriteRenderer.transform.localScale = new Vector3(1, 1, 1);
        else
            spriteRenderer.transform.localScale = new Vector3(-1, 1, 1);
    }

    private void MoveBird(GameObject bird, float spawnX)
    {
        float endX = spawnX > 0 ? -spawnOffset : spawnOffset;
        // This value is the tween duration in seconds, so a larger draw gives a slower bird. The
        // bird is destroyed when it reaches the opposite edge.
        float speed = Random.Range(minSpeed, maxSpeed);

        bird.GetComponent<RectTransform>().DOAnchorPosX(endX, speed).SetEase(Ease.Linear).OnComplete(() => {
            Destroy(bird);
        });
    }
}
