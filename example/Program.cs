using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: each input line is a step, the words held (left, right, jump, fire, missile, enter,
/// escape) and a number of frames (1 if none). A status line follows each step. The run ends at
/// the end of input or when the game quits.
/// </summary>
public static class Program
{
    static readonly Dictionary<string, string> s_keys = new Dictionary<string, string>
    {
        ["left"] = "left",
        ["right"] = "right",
        ["jump"] = "Jump",
        ["fire"] = "Fire1",
        ["missile"] = "Fire2",
        ["enter"] = "Return",
        ["escape"] = "Escape"
    };

    public static void Main()
    {
        Scenes.Start();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            List<string> held = new List<string>();
            int frames = 1;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(word, out int n))
                    frames = n;
                else if (s_keys.TryGetValue(word, out string key))
                    held.Add(key);
                else
                    Console.WriteLine("unknown word: " + word);
            }
            Host.Hold(held.ToArray());
            for (int i = 0; i < frames && !Host.QuitRequested; i++)
                Host.Frame();
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// Frame, scene, saved map, player, camera, HUD, powers, the loss message on screen and each clone.
    /// </summary>
    public static string Status()
    {
        List<string> parts = new List<string>
        {
            "frame " + Time.frameCount,
            "scene " + SceneManager.GetActiveScene().name,
            "map " + PlayerPrefs.GetString("map")
        };
        GameObject player = GameObject.Find("Player");
        if (player != null)
            parts.Add("player " + (Vector2)player.transform.position);
        if (Camera.main != null)
            parts.Add("camera " + (Vector2)Camera.main.transform.position);
        InventoryAndPower inventory = InventoryAndPower.instance;
        if (inventory != null)
        {
            parts.Add("life " + inventory.CurrentLife + "/" + inventory.maxLife);
            parts.Add("missiles " + inventory.missileCount.text);
            parts.Add("powers" + (inventory.canSeek ? " seek" : "") + (inventory.canShield ? " shield" : "") + (inventory.canCharge ? " charge" : ""));
            string loss = inventory.GetComponentInChildren<TextShow>().GetComponent<UnityEngine.UI.Text>().text;
            if (loss != "")
                parts.Add("loss \"" + loss + "\"");
        }
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            if (t.gameObject.name.EndsWith("(Clone)"))
                parts.Add(t.gameObject.name.Replace("(Clone)", "") + " " + (Vector2)t.position);
        }
        return string.Join(" | ", parts);
    }
}
