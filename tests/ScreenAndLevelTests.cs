/*
 * Drives the title scene, the level built from level.tmx and the camera through xUnit facts that
 * step the game frame by frame while naming keys, then check scenes, PlayerPrefs and object
 * positions. Block and spawn positions are checked against the map file at 20 px a unit.
 * PlayerPrefs carries the chosen map and the loss message between scenes, and one fact also writes
 * fraction.tmx into Resources/Smap.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Title and end screens, a level built from its map, the camera.
public class ScreenAndLevelTests
{
    [Fact]
    public void ReturnOnTheTitleWipesPreferencesAndStartsTheGame_EscapeQuits()
    {
        Scenes.Start();
        // The key is set before Return is pressed, so its absence afterwards shows the title
        // cleared the stored preferences.
        PlayerPrefs.SetString("loss", "from an old run");
        Play.Frames(1, "Return");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("loss"));

        Scenes.Start();
        Play.Frames(1, "Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TheLevelIsBuiltFromItsMap()
    {
        Scenes.Start();
        Play.Frames(1, "Return");
        Play.Frames(1);

        string map = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Smap", "level.tmx"));
        // Blocks are found through their 2D box colliders and the Block_ prefix; the regex counts
        // tile elements whose gid starts with a nonzero digit, so gid 0 cells must yield no block.
        GameObject[] blocks = UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider2D)).Select(c => ((Component)c).gameObject)
            .Where(go => go.name.StartsWith("Block_")).ToArray();
        Assert.Equal(Regex.Matches(map, "<tile gid=\"[1-9]").Count, blocks.Length);
        Assert.All(blocks, b => Assert.Equal(LayerMask.NameToLayer("decor"), b.layer));
        // The file's top row is highest: 14 rows of 16 px at 20 px a unit.
        Assert.Equal(10.4f, GameObject.Find("Block_0").transform.position.y, 3);
        // Rows are 0.8 units apart, so the top row sits at 13 × 0.8 = 10.4, and the last index, 28
        // × 14 − 1 = 391, is the bottom-right cell of a 28-column grid at y 0.
        Assert.Equal(0f, GameObject.Find("Block_" + (28 * 14 - 1)).transform.position.y, 3);
        Assert.Null(GameObject.Find("New Game Object"));
        Assert.Equal("level", PlayerPrefs.GetString("map"));

        // Spawn coordinates are map pixels over 20, so 32 px becomes 1.6 and 288 px becomes 14.4.
        Assert.Equal(new Vector2(1.6f, 1.6f), (Vector2)Play.Clones("crawler").Single().transform.position);
        Assert.Equal(new Vector2(14.4f, 9.6f), (Vector2)Play.Clones("screwer").Single().transform.position);
        Assert.Equal(new Vector2(17.6f, 1.6f), (Vector2)Play.Clones("boss").Single().transform.position);
        // The teleport object is named after its target map and coordinates, and its Teleport
        // fields must carry the same values.
        GameObject zone = GameObject.Find("Teleport to level2 x : 16 y : 3.2");
        Assert.True(zone.GetComponent<BoxCollider2D>().isTrigger);
        Teleport teleport = zone.GetComponent<Teleport>();
        Assert.Equal("level2", teleport.mapname);
        Assert.Equal(new Vector2(16, 3.2f), new Vector2(teleport.xtotp, teleport.ytotp));
    }

    [Fact]
    public void MapRules_SavedMapWinsUnlessReset_EmptyCellMakesNoBlock_TeleportPropertyAtZeroStaysZero_FractionsReadInAnyCulture()
    {
        Scenes.Start();
        Play.Frames(1, "Return");
        // The map is changed after Return but before the loading frame, so the saved value decides
        // which map is built.
        PlayerPrefs.SetString("map", "level2");
        Play.Frames(1);
        Assert.Equal("level2", PlayerPrefs.GetString("map"));
        Assert.Empty(Play.Clones("crawler"));
        // Block names follow cell order, so an empty cell 29 leaves no Block_29 while Block_28
        // exists.
        Assert.NotNull(GameObject.Find("Block_28"));
        Assert.Null(GameObject.Find("Block_29"));
        // This teleport's name has no x part, and its xtotp stays at 0.
        Teleport back = GameObject.Find("Teleport to level y : 3.2").GetComponent<Teleport>();
        Assert.Equal(0f, back.xtotp);

        Scenes.Start();
        Play.Frames(1, "Return");
        PlayerPrefs.SetString("map", "level2");
        // With reset set, the saved level2 is ignored and level loads again, bringing back its
        // single crawler.
        GameObject.Find("Map").GetComponent<MapLoader>().reset = true;
        Play.Frames(1);
        Assert.Equal("level", PlayerPrefs.GetString("map"));
        Assert.Single(Play.Clones("crawler"));

        // A fractional position reads the same where the decimal separator is a comma.
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Smap");
        // The copy differs only in x="32" becoming x="32.5", and 32.5 / 20 = 1.625.
        File.WriteAllText(Path.Combine(dir, "fraction.tmx"), File.ReadAllText(Path.Combine(dir, "level.tmx")).Replace("x=\"32\"", "x=\"32.5\""));
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        Scenes.Start();
        Play.Frames(1, "Return");
        PlayerPrefs.SetString("map", "fraction");
        Play.Frames(1);
        // The culture is restored once the load frame has run and before the assertion.
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(1.625f, Play.Clones("crawler").Single().transform.position.x);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndClampsAtBothEnds_ACameraFromAReloadedSceneGoes()
    {
        Play.NewGame();
        Camera camera = Camera.main;
        // A camera half height of 5 at a 1920 by 1080 aspect gives a half width of about 8.889.
        float halfWidth = 5f * 1920 / 1080;
        Play.Frames(15, "right");
        Assert.Equal(Play.Player.transform.position.x, camera.transform.position.x);
        // The player stands low, so the camera rests on its lowest centre.
        Assert.Equal(5f, camera.transform.position.y);

        // Short of the boss, which waits for 2 s.
        Play.Frames(40, "right");
        Assert.True(Play.Player.transform.position.x > 21.6f - halfWidth);
        // At the right limit of 21.6 the camera centre stops at 21.6 − 8.889 ≈ 12.711 even though
        // the player is further right.
        Assert.Equal(21.6f - halfWidth, camera.transform.position.x, 3);
        Play.Frames(80, "left");
        Assert.True(Play.Player.transform.position.x < halfWidth);
        // On the left the centre stops at one half width, which is a left limit of 0.
        Assert.Equal(halfWidth, camera.transform.position.x, 3);

        LevelManager.Reload();
        Play.Frames(1);
        // After the reload only the first camera exists, so the one the reloaded scene brought is
        // gone.
        Assert.Same(camera, UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Single());
    }
}
