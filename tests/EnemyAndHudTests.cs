/*
 * Each fact starts a game with Play.NewGame, holds keys for counted frames and checks positions,
 * velocities, life and HUD fields. Enemies are found by clone name and moved with Play.Place. The
 * contact facts walk the player right into the waiting boss and read the life lost and the
 * knockback. The HUD facts set inventory values directly, read bar widths and missile text, then
 * follow game over and the title back to a new game. Frame counts read as times at 60 frames a
 * second, the rate the gas fact bears out.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Crawler and screwer, contact damage with the shield, the inventory and HUD.
public class EnemyAndHudTests
{
    [Fact]
    public void TheCrawlerPatrolsItsLedgeAndTurnsAtTheEndAndAtTheWall()
    {
        Play.NewGame();
        Rigidbody2D crawler = Play.One<Rigidbody2D>("crawler");
        Assert.Equal(new Vector2(0.2f, 0), crawler.velocity);
        // The ledge's end is at x 3.6, the wall's face at 0.4.
        Play.Until(() => crawler.velocity.x < 0, 900);
        Assert.True(crawler.transform.position.x > 3.2f);
        Play.Until(() => crawler.velocity.x > 0, 1200);
        // Reversing again below x 1.0 puts the second turn near the wall's face at 0.4.
        Assert.True(crawler.transform.position.x < 1.0f);
    }

    [Fact]
    public void TheScrewerDropsOnThePlayerBelow_AndGoes1Point5SAfterLanding()
    {
        Play.NewGame();
        // The boss waits, or its charge would knock the landed screwer and restart its time.
        Play.One<Boss>("boss").stateCD = 60;
        GameObject screwer = Play.Clones("screwer")[0];
        Rigidbody2D body = screwer.GetComponent<Rigidbody2D>();
        // Over the void past the wall, nothing lies below: it waits without an error.
        TextWriter error = Console.Error, log = new StringWriter();
        // Standard error is captured for the two frames, and the old writer goes back before the
        // assert, so a failing assert leaves it restored.
        Console.SetError(log);
        Play.Place(screwer, -5, 9.6f);
        Play.Frames(2);
        Console.SetError(error);
        Assert.DoesNotContain("Exception", log.ToString());
        Play.Place(screwer, 14.4f, 9.6f);
        Play.Frames(20, "right");
        // After 20 frames of holding right the screwer still hangs with gravity 0; within 30 more
        // it drops with gravity 5 and animation speed 2.
        Assert.Equal(0f, body.gravityScale);
        Play.Until(() => body.gravityScale == 5, 30, "right");
        Assert.Equal(2f, screwer.GetComponent<Animator>().speed);
        // The player runs on past it.
        Play.Frames(6, "right");
        // Landing is taken as zero vertical speed below y 1; 1.5 s after it is 90 frames, so the
        // screwer still stands after 85 and is gone after 95.
        Play.Until(() => body.velocity.y == 0 && body.transform.position.y < 1, 60);
        Play.Frames(85);
        Assert.True(screwer != null);
        Play.Frames(10);
        Assert.True(screwer == null);
    }

    [Fact]
    public void AnEnemyTouchingThePlayerHurtsKnocksBackAndTints_TheShieldLetsItPass()
    {
        Play.NewGame();
        // Into the boss, which waits for its first 2 s.
        Play.Until(() => Play.Inventory.CurrentLife < 300, 90, "right");
        // One touch costs 10 of the 300 life.
        Assert.Equal(290, Play.Inventory.CurrentLife);
        Vector2 knock = Play.Player.GetComponent<Rigidbody2D>().velocity;
        // The knockback is 7 at 45 degrees, back to the left and up: about -4.950 and 4.950.
        Assert.Equal(-7 * Mathf.Sin(45 * Mathf.Deg2Rad), knock.x, 3);
        Assert.Equal(7 * Mathf.Sin(45 * Mathf.Deg2Rad), knock.y, 3);
        // A green channel near zero shows the tint.
        Assert.True(Play.Player.GetComponent<SpriteRenderer>().color.g < 0.1f);
        Play.Frames(30, "right");
        // Pushing right into the boss for 30 more frames lands no second hit.
        Assert.Equal(290, Play.Inventory.CurrentLife);
    }

    [Fact]
    public void WithoutCanShieldTheEnemyHurtsAgainOnceTheStunIsOver()
    {
        Play.NewGame();
        Play.Player.GetComponent<CharacterControl>().canShield = false;
        Play.Until(() => Play.Inventory.CurrentLife < 300, 90, "right");
        Play.Frames(30, "right");
        // With canShield off the same 30 frames bring a second hit: 300 - 10 - 10 = 280.
        Assert.Equal(280, Play.Inventory.CurrentLife);
    }

    [Fact]
    public void TheHudShowsLifeGasAndMissiles_LifeAtZeroEndsTheGameAndANewGameHasANewCanvas()
    {
        Play.NewGame();
        InventoryAndPower inventory = Play.Inventory;
        // Bars are 0.33 wide per point: 300 life makes 99, and the 33-wide gas bar stands for 100
        // gas.
        Assert.Equal(99f, inventory.lifeMaxCount.rectTransform.sizeDelta.x, 3);
        Assert.Equal(99f, inventory.lifeCount.rectTransform.sizeDelta.x, 3);
        Assert.Equal(33f, inventory.gasCount.rectTransform.sizeDelta.x, 3);
        Assert.Equal("250 / 250", inventory.missileCount.text);
        // Gas comes back at 1 a second.
        inventory.CurrentGas = 50;
        Play.Frames(60);
        // From 50, one second of 60 frames brings gas to 51, a bar of 51 x 0.33 = 16.83.
        Assert.Equal(51 * 0.33f, inventory.gasCount.rectTransform.sizeDelta.x, 2);

        inventory.CurrentLife = 0;
        // Setting life to 0 switches to the game over scene at once, with no frame run, and the
        // HUD canvas is gone.
        Assert.Equal("gameover", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Canvas"));
        Play.Frames(1, "Return");
        Assert.Equal("title", SceneManager.GetActiveScene().name);
        Play.Frames(1);
        Play.Frames(1, "Return");
        Play.Frames(1);
        // The new game's inventory is another instance, refilled to 300.
        Assert.NotSame(inventory, Play.Inventory);
        Assert.Equal(300, Play.Inventory.CurrentLife);
    }

    [Fact]
    public void LifeAndMissilesClampToTheirRange_TheBarsScaleForAnyMaxLife()
    {
        Play.NewGame();
        InventoryAndPower inventory = Play.Inventory;
        inventory.CurrentLife = 1000;
        // Life above the maximum is cut to 300; missiles clamp to 0..250 the same way, as the text
        // shows.
        Assert.Equal(300, inventory.CurrentLife);
        inventory.CurrentMissile = 1000;
        Assert.Equal("250 / 250", inventory.missileCount.text);
        inventory.CurrentMissile = -5;
        Assert.Equal("0 / 250", inventory.missileCount.text);

        inventory.maxLife = 250;
        inventory.CurrentLife = 250;
        // With a maximum of 250 both bars become 250 x 0.33 = 82.5, the same 0.33 per point as at
        // 300.
        Assert.Equal(82.5f, inventory.lifeMaxCount.rectTransform.sizeDelta.x, 3);
        Assert.Equal(82.5f, inventory.lifeCount.rectTransform.sizeDelta.x, 3);
    }
}
