using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static and shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts fresh, on the main menu, and plays through the example's host as a user would.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter Printed = new StringWriter();

    protected Play()
    {
        Console.SetOut(Printed);
        PlayerPrefs.DeleteAll();
        Gameplay.SoldierBool = Gameplay.Cargo1Bool = Gameplay.Cargo2Bool = Gameplay.Cargo3Bool = false;
        MainMenu.next = false;
        Time.timeScale = 1;
        AdsScript.Banners.Clear();
        Host.Start();
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Do(command);
        }
    }

    protected static void Level(int level)
    {
        Do("click LoadLevel " + level, "wait 4.1");
    }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static bool Active(string name) => Find(name).activeSelf;
    protected static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
    protected static bool Interactable(string name) => Find(name).GetComponent<Button>().interactable;
    protected static bool Frozen() => Find("Truck").GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePosition;
    protected static bool Door(string gate) => Find(gate).GetComponent<Animator>().GetBool("DoorOpenAnim");
    protected static Gameplay Game() => Find("Truck").GetComponent<Gameplay>();
}
