/*
 * Marks random cells of a 3×3 bingo card and rewards each newly completed line. Start hides every
 * cell and refills the pool of unmarked indices. MarkRandomCell reveals one cell from that pool
 * and starts CheckForNewWins. CheckForNewWins scans the eight lines and pays Reward to the first
 * player once per line. It then fades the CanvasGroup out and, if any line was completed, resets
 * the card through Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class BingoManager : MonoBehaviour
{
    public CanvasGroup cg;
    [SerializeReference] public BaseReward Reward;
    public GameObject[] cells;
    public UnityEvent onShow;
    public UnityEvent onWin;

    List<int> availableIndices = new List<int>();
    List<int[]> completedPatterns = new List<int[]>();

    /// <summary>
    /// Indices assume cells 0–8 laid out row by row, giving three rows, three columns and two
    /// diagonals; fewer than nine cells puts the check out of range.
    /// </summary>
    static readonly int[][] winPatterns = new int[][] {
        new int[] {0,1,2}, new int[] {3,4,5}, new int[] {6,7,8},
        new int[] {0,3,6}, new int[] {1,4,7}, new int[] {2,5,8},
        new int[] {0,4,8}, new int[] {2,4,6}
    };

    void Start()
    {
        availableIndices.Clear();
        completedPatterns.Clear();

        for (int i = 0; i < cells.Length; i++)
        {
            availableIndices.Add(i);
            cells[i].SetActive(false);
        }
    }
    
    public void MarkRandomCell()
    {
        if (availableIndices.Count == 0) 
            return;

        // Removing the drawn entry means a cell is not marked twice until Start refills the list.
        int indexInList = UnityEngine.Random.Range(0, availableIndices.Count);
        int cellIndex = availableIndices[indexInList];
        availableIndices.RemoveAt(indexInList);
        
        cells[cellIndex].SetActive(true);
        cells[cellIndex].transform.DOPunchScale(Vector3.one*0.5f, 0.3f, 8,0.5f);
        onShow?.Invoke();
        StartCoroutine(CheckForNewWins());
    }
    
    IEnumerator CheckForNewWins()
    {
        foreach (var pattern in winPatterns)
        {
            // Stored patterns are these same static arrays, so a line completed earlier is skipped
            // and its reward is not paid again.
            if (completedPatterns.Any(p => p.SequenceEqual(pattern)))
                continue;  // Já completou essa linha antes
            
            if (cells[pattern[0]].activeInHierarchy && 
                cells[pattern[1]].activeInHierarchy && 
                cells[pattern[2]].activeInHierarchy)
            {
                yield return new WaitForSeconds(0.5f);
                completedPatterns.Add(pattern);
                Debug.Log($" Nova vitória! Linha completa! {pattern[0]} {pattern[1]} {pattern[2]}");
                Reward.Apply(PlayersManager.Instance.playerList[0]);
                
                foreach (int index in pattern)
                {
                    cells[index].transform.DOPunchScale(Vector3.one*0.4f, 0.3f, 8,0.5f);
                }
                onWin?.Invoke();
                yield return new WaitForSeconds(0.5f);
            }
        }

        yield return new WaitForSeconds(2);
        yield return cg.DOFade(0, 1f).WaitForCompletion();
        
        // Start also clears completedPatterns, so after any win the next card starts empty;
        // without a win the marked cells stay.
        if (completedPatterns.Count > 0)
        {
            Start();
        }
    }
}
