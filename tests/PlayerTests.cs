/*
 * Each fact starts a game with Play.NewGame and drives the player by holding input names (left,
 * right, Jump, Fire1, Fire2) for counted frames. It then reads the player's body, scale and
 * facing, and the shot and missile clones found by name. Fields on CharacterControl and the
 * inventory (jump, canCharge, canSeek, CurrentMissile) are set between frames to single out one
 * rule. Frame counts read as times at 60 frames a second: 45 frames is a shot's 0.75 s and 30 a
 * missile's half second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The player moves, jumps, shoots, charges a shot and fires seeking missiles.
public class PlayerTests
{
    [Fact]
    public void HorizontalSetsSpeedFacingAndScale_JumpOnTheGroundGivesTheImpulse()
    {
        Play.NewGame();
        GameObject player = Play.Player;
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Play.Frames(1, "left");
        // Running speed is 10 either way; moving left sets Face to left and flips the x scale to
        // -1.
        Assert.Equal(new Vector2(-10, 0), body.velocity);
        Assert.Equal(Vector2.left, player.GetComponent<CharacterControl>().Face);
        Assert.Equal(-1f, player.transform.localScale.x);
        Play.Frames(1, "right", "Jump");
        // Right and Jump in one frame give x speed 10 and the jump impulse of 5 together.
        Assert.Equal(new Vector2(10, 5), body.velocity);
        Assert.Equal(1f, player.transform.localScale.x);
        Play.Frames(30);
        Assert.True(player.transform.position.y > 2.3f);
    }

    [Fact]
    public void NoJumpInMidAirOrWithinTheCooldown()
    {
        Play.NewGame();
        Rigidbody2D body = Play.Player.GetComponent<Rigidbody2D>();
        CharacterControl control = Play.Player.GetComponent<CharacterControl>();
        // A low hop keeps the ground cast touching, so only the cooldown stops the second press.
        control.jump = 1;
        Play.Frames(1, "Jump");
        Play.Frames(1);
        Play.Frames(1, "Jump");
        // A second impulse two frames after the first would put the speed at 1 or more, so below 1
        // means the press was refused.
        Assert.True(body.velocity.y < 1);

        control.jump = 5;
        Play.Frames(30);
        Play.Frames(1, "Jump");
        Play.Frames(10);
        Play.Frames(1, "Jump");
        // Ten frames after a jump of 5 the player is in the air; a second impulse would bring the
        // speed back to 5 or more, so under 4 means none came.
        Assert.True(body.velocity.y < 4);
    }

    [Fact]
    public void ShotsFlyAhead_HitEnemies_DieInDecorOrExpire_AHeldShotCharges()
    {
        Play.NewGame();
        float x = Play.Player.transform.position.x;
        Play.Frames(1, "left", "Fire1");
        GameObject shot = Play.Clones("shot").Single();
        // Shots appear 1 ahead of the player and fly at 20 a second the way it faces.
        Assert.Equal(x - 1, shot.transform.position.x);
        Assert.Equal(new Vector2(-20, 0), shot.GetComponent<Rigidbody2D>().velocity);
        // The ledge stops it long before its 0.75 s.
        Play.Frames(15);
        Assert.Empty(Play.Clones("shot"));

        Enemy boss = Play.One<Enemy>("boss");
        Play.Frames(1, "right", "Fire1");
        // Each shot takes one health from the boss, and the hit removes the shot.
        Play.Until(() => boss.Health == 1, 40);
        Assert.Empty(Play.Clones("shot"));
        Play.Frames(1, "Fire1");
        Play.Until(() => boss.Health == 0, 40);
        // At zero health the boss clone is still in the scene.
        Assert.Single(Play.Clones("boss"));

        // With the boss away, a shot from the ledge flies out its lifetime.
        Play.Frames(30, "left");
        Play.Frames(1, "right", "Fire1");
        // 40 frames is under the 0.75 s lifetime of 45 frames; by 50 the shot is gone.
        Play.Frames(40);
        Assert.Single(Play.Clones("shot"));
        Play.Frames(10);
        Assert.Empty(Play.Clones("shot"));

        ParticleSystem particles = Play.Player.GetComponent<ParticleSystem>();
        // Holding Fire1 for 150 frames charges a shot, shown by the player's particles playing.
        Play.Frames(150, "Fire1");
        Assert.True(particles.isPlaying);
        Play.Frames(1);
        // Releasing fires the charged shot: 3.5 times the size, with power 3.
        GameObject charged = Play.Clones("shot").Last();
        Assert.Equal(3.5f, charged.transform.localScale.x, 3);
        Assert.Equal(3, charged.GetComponent<Projectile>().power);
        Play.Frames(1, "Fire1");
        // A fresh press fires one more shot, so two exist.
        Assert.Equal(2, Play.Clones("shot").Count);
    }

    [Fact]
    public void MissilesFireEveryHalfSecond_SeekTheNearEnemy()
    {
        Play.NewGame();
        Play.Frames(12, "left");
        GameObject crawler = Play.Clones("crawler").Single();
        // From the top of a jump the way to the crawler on its ledge is clear.
        Play.Frames(1, "Jump");
        Play.Frames(29);
        Play.Frames(1, "Fire2");
        // The first missile leaves on the press itself: 250 - 1.
        Assert.Equal("249 / 250", Play.Inventory.missileCount.text);
        Play.Frames(2, "Fire2");
        GameObject missile = Play.Clones("missile").Single();
        // Headed at the crawler: the rotation's y axis is the heading turned by 90 degrees.
        Vector2 heading = (crawler.transform.position - missile.transform.position).normalized;
        // Two frames after firing, the one missile already flies toward the crawler at speed 20.
        Assert.Equal(heading * 20, missile.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(-heading.y, missile.transform.up.x, 3);
        Assert.Equal(heading.x, missile.transform.up.y, 3);

        Play.Frames(58, "Fire2");
        // Held for 61 frames in all, Fire2 fires at frames 0, 30 and 60: three missiles, 250 - 3 =
        // 247, and the crawler is destroyed.
        Assert.Equal("247 / 250", Play.Inventory.missileCount.text);
        Assert.True(crawler == null);
    }

    [Fact]
    public void NoChargedShotWithoutCanCharge_NoMissileAtZero_NoSeekingBeyond5OrWithoutCanSeek()
    {
        Play.NewGame();
        Play.Inventory.canCharge = false;
        Play.Frames(60, "left", "Fire1");
        Assert.False(Play.Player.GetComponent<ParticleSystem>().isPlaying);
        Play.Frames(1, "left");
        // With canCharge off, releasing after 60 frames gives shots of scale 1 only.
        Assert.All(Play.Clones("shot"), s => Assert.Equal(1f, s.transform.localScale.x));

        Play.Inventory.CurrentMissile = 0;
        Play.Frames(30, "Fire2");
        // At zero missiles holding Fire2 fires none.
        Assert.Empty(Play.Clones("missile"));

        // Right of the start the boss is more than 5 away until the missile nears it.
        Play.NewGame();
        Play.Frames(1, "right", "Fire2");
        Rigidbody2D body = Play.Clones("missile").Single().GetComponent<Rigidbody2D>();
        Play.Frames(5);
        Assert.Equal(new Vector2(20, 0), body.velocity);
        Play.Frames(15);
        // For 5 frames the missile flies straight at 20; by 20 frames it has turned toward the
        // boss.
        Assert.NotEqual(new Vector2(20, 0), body.velocity);

        Play.NewGame();
        Play.Inventory.canSeek = false;
        Play.Frames(12, "left");
        Play.Frames(1, "Fire2");
        body = Play.Clones("missile").Single().GetComponent<Rigidbody2D>();
        Play.Frames(5);
        // With canSeek off the missile fired near the crawler keeps its straight -20.
        Assert.Equal(new Vector2(-20, 0), body.velocity);
    }
}
