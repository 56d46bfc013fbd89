// Stand-in for the analytics service: nothing is sent anywhere; each report prints one line.
using System;
using UnityEngine;

public static class Analytics
{
    public static void StartLevel()
    {
        Console.WriteLine("analytics: StartLevel " + PlayerPrefs.GetInt("Level"));
    }
}
