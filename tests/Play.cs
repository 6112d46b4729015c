using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes: keys held for a number of frames, and what the player would see.
/// </summary>
static class Play
{
    // From the title, enter; the level is built on the next frame and fades in with time stopped,
    // then the player lands.
    public static void NewGame()
    {
        Scenes.Start();
        Frames(1, "Return");
        Frames(30);
    }

    public static void Frames(int count, params string[] held)
    {
        Host.Hold(held);
        for (int i = 0; i < count; i++)
            Host.Frame();
    }

    // Runs frames until done holds, failing after max frames.
    public static void Until(Func<bool> done, int max, params string[] held)
    {
        Host.Hold(held);
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < max, "not reached within " + max + " frames");
            Host.Frame();
        }
    }

    public static GameObject Player
    {
        get { return GameObject.Find("Player"); }
    }

    public static InventoryAndPower Inventory
    {
        get { return InventoryAndPower.instance; }
    }

    public static List<GameObject> Clones(string name)
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject)
            .Where(go => go.name == name + "(Clone)").ToList();
    }

    public static T One<T>(string clone)
    {
        return Clones(clone).Single().GetComponent<T>();
    }

    public static void Place(GameObject go, float x, float y)
    {
        go.transform.position = new Vector3(x, y);
    }
}
