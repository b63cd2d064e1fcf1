/*
 * Saves the LiuKong_unlocker flag as true when GameManager reports a finished game that was won.
 */
using UnityEngine;

public class LiuCompanion : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.onFinishGame.AddListener(OnFinish);
    }
    public void OnFinish(bool win)
    {
        if (win)
        {
            Debug.Log("liu unlocker");
            SaveManager.SaveBool("LiuKong_unlocker", true);
        }
    }
}
