// Stand-in for Social2, the sign-in and leaderboard service: it signs nobody in and reaches no
// server; it prints what it is asked to do and keeps the best score reported.
using System;
using UnityEngine;

public class Social2 : MonoBehaviour
{
    public static Social2 Instance { get; private set; }
    float best;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SignOut() => Console.WriteLine("Social2: signed out");
    public void ShowLeaderboard() => Console.WriteLine("Social2: leaderboard, best score " + best.ToString("0."));

    public void ReportScore(float score)
    {
        best = Math.Max(best, score);
        Console.WriteLine("Social2: score " + score.ToString("0.") + " reported");
    }
}
