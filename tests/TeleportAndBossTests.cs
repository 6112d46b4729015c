/*
 * Follows a teleport from level to level2 and back, the boss's wait and attack pattern, and what a
 * fallen boss takes from the player before sending them to level2. Each fact starts from the title
 * or a new game and checks the fade image, Time.timeScale, PlayerPrefs and the shared inventory
 * across scene reloads. The boss's Change is called directly to check the order in which powers
 * are lost, then the end scene and the return to the title.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Teleports between maps; the boss, its cost and the end of the game.
public class TeleportAndBossTests
{
    [Fact]
    public void ATeleportFadesOutAndReloadsOntoTheTargetMap_TheLoadFadesIn()
    {
        Scenes.Start();
        Play.Frames(1, "Return");
        Play.Frames(1);
        // On the first loaded frame time is paused and the fade image is at alpha 0.9, and within
        // 12 frames it reaches 0 and time runs again.
        Image fade = GameObject.Find("ScreenFade").GetComponent<Image>();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.9f, fade.color.a, 3);
        Play.Until(() => Time.timeScale == 1, 12);
        Assert.Equal(0f, fade.color.a);

        // Past the waiting boss, with the shield its touch gives.
        InventoryAndPower inventory = Play.Inventory;
        // The saved map becomes level2 as soon as the teleport is touched, before the reload.
        Play.Until(() => PlayerPrefs.GetString("map") == "level2", 200, "right");
        Vector3 entered = Play.Player.transform.position;
        Assert.Equal(0f, Time.timeScale);
        Play.Frames(5, "right");
        // Time is paused during the fade-out, so five frames of input leave the player where it
        // entered.
        Assert.Equal(entered, Play.Player.transform.position);
        Assert.Equal(0.6f, fade.color.a, 3);
        Play.Until(() => GameObject.Find("Teleport to level y : 3.2") != null, 12);
        // The player arrives at the teleport's target, keeps its facing and keeps the same
        // inventory object across the reload.
        Assert.Equal(new Vector2(16, 3.2f), (Vector2)Play.Player.transform.position);
        Assert.Equal(Vector2.right, Play.Player.GetComponent<CharacterControl>().Face);
        Assert.Same(inventory, Play.Inventory);

        // Back: x is left at 0 there, so the player keeps its own.
        Play.Until(() => PlayerPrefs.GetString("map") == "level", 200, "left");
        float x = Play.Player.transform.position.x;
        Play.Until(() => GameObject.Find("Teleport to level2 x : 16 y : 3.2") != null, 12);
        // With xtotp at 0 only y is set to 3.2, and the facing now points left.
        Assert.Equal(new Vector2(x, 3.2f), (Vector2)Play.Player.transform.position);
        Assert.Equal(Vector2.left, Play.Player.GetComponent<CharacterControl>().Face);
    }

    [Fact]
    public void TheBossWaits2SThenAlternatesIdleWithChargePressAndSlapAtThePlayer()
    {
        Play.NewGame();
        Rigidbody2D boss = Play.One<Rigidbody2D>("boss");
        Play.Frames(95);
        // The boss is still motionless after 95 frames.
        Assert.Equal(Vector2.zero, boss.velocity);
        string seen = "";
        Vector2 last = Vector2.zero;
        // Each frame's boss velocity is sampled and a new phase is recorded as a word: charge at
        // ±10, leap at (0, 51), fall at −7 with 4 sideways, slap at ±5 every 30th frame. Away is
        // added when the horizontal part points from the player.
        for (int i = 0; i < 720; i++)
        {
            Play.Frames(1);
            Vector2 v = boss.velocity;
            int toward = Math.Sign(Play.Player.transform.position.x - boss.transform.position.x);
            if (Mathf.Abs(v.x) == 10 && last.x != v.x)
                seen += v.x == 10 * toward ? "charge " : "charge away ";
            if (v == new Vector2(0, 51))
                seen += "leap ";
            if (v.y == -7 && last.y != -7)
                seen += v.x == 4 * toward ? "fall " : "fall away ";
            if (Mathf.Abs(v.x) == 5 && Time.frameCount % 30 == 0)
                seen += v.x == 5 * toward ? "slap " : "slap away ";
            last = v;
        }
        Assert.Contains("charge ", seen);
        // A fall must be recorded right after a leap with no other phase between them.
        Assert.Contains("leap fall ", seen);
        Assert.Contains("slap ", seen);
        // No away entry means every charge, fall and slap headed toward the player.
        Assert.DoesNotContain("away", seen);
    }

    [Fact]
    public void AFallenBossCostsLifeMissilesAndSeek_ThenSendsThePlayerToLevel2()
    {
        Play.NewGame();
        Enemy boss = Play.One<Enemy>("boss");
        Play.Frames(30, "right");
        Play.Frames(1, "Fire2");
        Play.Until(() => boss.Health <= 0, 40);
        Assert.True(boss.transform.position.y > 400);
        Assert.NotNull(GameObject.Find("Picture"));

        InventoryAndPower inventory = Play.Inventory;
        // This waits at most 5 × 60 + 2 = 302 frames for the cost to land: life 200, missiles 125,
        // seek gone, shield and charge kept, picture removed.
        Play.Until(() => inventory.maxLife == 200, 5 * 60 + 2);
        Assert.Equal(200, inventory.CurrentLife);
        Assert.Equal("125 / 125", inventory.missileCount.text);
        Assert.False(inventory.canSeek);
        Assert.True(inventory.canShield && inventory.canCharge);
        Assert.Null(GameObject.Find("Picture"));

        GameObject message = inventory.GetComponentInChildren<TextShow>().gameObject;
        float x = Play.Player.transform.position.x;
        Play.Frames(1);
        // One frame later the message shows the lost power on a black background.
        Assert.Equal("You have lost the missile seeker power", message.GetComponent<Text>().text);
        Assert.Equal(Color.black, message.GetComponent<Image>().color);
        Play.Until(() => GameObject.Find("Teleport to level y : 3.2") != null, 12);
        Assert.Equal("level2", PlayerPrefs.GetString("map"));
        // The player reaches level2 with its x unchanged.
        Assert.Equal(x, Play.Player.transform.position.x);
        Play.Frames(200);
        // After 200 more frames the message is cleared and the player has landed below y 1.3.
        Assert.Equal("", message.GetComponent<Text>().text);
        Assert.True(Play.Player.transform.position.y < 1.3f);
    }

    [Fact]
    public void PowersGoInTheOrderSeekShieldCharge_LifeAndMissilesHaveFloors_WithoutChargeAFallEndsTheGame()
    {
        Play.NewGame();
        Boss boss = Play.One<Boss>("boss");
        InventoryAndPower inventory = Play.Inventory;
        inventory.canSeek = false;
        inventory.maxLife = 150;
        inventory.maxMissile = 100;
        // With seek already off, the next Change removes shield, leaves maxLife at 150, sets
        // maxMissile from 100 to 0 and saves level2 as the map.
        boss.Change();
        Assert.False(inventory.canShield);
        Assert.True(inventory.canCharge);
        Assert.Equal("You have lost the shield power", PlayerPrefs.GetString("loss"));
        Assert.Equal(150, inventory.maxLife);
        Assert.Equal(0, inventory.maxMissile);
        Assert.Equal("level2", PlayerPrefs.GetString("map"));

        boss.Change();
        Assert.False(inventory.canCharge);
        Assert.Equal("You have lost the charge power", PlayerPrefs.GetString("loss"));
        // With no power left, the boss's death moves to the endgame scene, and Return there goes
        // back to the title.
        boss.GetComponent<Enemy>().Health = 0;
        Play.Frames(1);
        Assert.Equal("endgame", SceneManager.GetActiveScene().name);
        Play.Frames(1, "Return");
        Assert.Equal("title", SceneManager.GetActiveScene().name);
    }
}
