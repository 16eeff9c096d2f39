/*
 * Leaderboard helpers. ShowLeaderboardAfterBlackscreen starts a coroutine on the singleton that
 * waits for the black screen to go inactive before it calls ShowLeaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class H_Leaderboards : SingletonMonoBehaviour<H_Leaderboards>
{
    public static void AddScoreToArenaLeaderboard(long score)
    {
        
    }    

    /// <summary>
    /// Logs whether a score submission succeeded.
    /// </summary>
    static void HighScoreCheck(bool result)
    {
        if (result)
        {
            Debug.Log("score submission successful");
        }
        else
        {
            Debug.Log("score submission failed");
        }
    }

    public static void ShowLeaderboard()
    {
        
    }

    public static void ShowLeaderboardAfterBlackscreen()
    {
        Instance.StartCoroutine(WaitForEndOfBlackScreen());
    }

    private static IEnumerator WaitForEndOfBlackScreen()
    {
        // Checks once per frame. If the black screen is already inactive, ShowLeaderboard runs
        // immediately as the coroutine starts.
        while(H_blackScreen.singletone.gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }

        ShowLeaderboard();
    }
}
