using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab files hold for the game: the builders of the title, game, gameover and
/// endgame scenes and the prefabs they use, with their inspector values.
/// </summary>
public static class Scenes
{
    static GameObject s_shot;
    static GameObject s_missile;
    static GameObject s_crawler;
    static GameObject s_screwer;
    static GameObject s_boss;

    /// <summary>
    /// Resets the engine stand-in, registers the scenes, makes the prefabs and loads the title.
    /// </summary>
    public static void Start()
    {
        Host.Reset();
        Host.RegisterScene("title", () => Menu("game"));
        Host.RegisterScene("gameover", () => Menu("title"));
        Host.RegisterScene("endgame", () => Menu("title"));
        Host.RegisterScene("game", Game);

        s_shot = Shot<Projectile>("shot");
        s_missile = Shot<Missile>("missile");
        s_crawler = Bad<CircleCollider2D>("crawler");
        s_crawler.GetComponent<CircleCollider2D>().radius = 0.35f;
        s_crawler.AddComponent<CrawlerAI>();
        s_screwer = Bad<BoxCollider2D>("screwer");
        s_screwer.GetComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.7f);
        s_screwer.GetComponent<Rigidbody2D>().gravityScale = 0;
        s_screwer.AddComponent<Animator>();
        s_screwer.AddComponent<ScrewerAI>();
        s_boss = Bad<BoxCollider2D>("boss");
        s_boss.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        s_boss.GetComponent<Enemy>().isBoss = true;
        s_boss.AddComponent<Animator>();
        s_boss.AddComponent<Boss>();

        SceneManager.LoadScene("title");
    }

    static void Menu(string next)
    {
        new GameObject("Menu").AddComponent<GoTOScene>().scene = next;
    }

    // The camera comes first: MapLoader's Start needs the camera's Start to have run.
    static void Game()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();

        // The HUD's children exist before InventoryAndPower wakes, as in a loaded scene.
        GameObject canvas = new GameObject("Canvas");
        Image lifeMax = Child<Image>(canvas, "LifeMax");
        Image life = Child<Image>(canvas, "Life");
        Image gas = Child<Image>(canvas, "Gas");
        Text missiles = Child<Text>(canvas, "Missiles");
        Child<Image>(canvas, "ScreenFade").color = new Color(0, 0, 0, 0);
        Image loss = Child<Image>(canvas, "Loss");
        loss.color = new Color(0, 0, 0, 0);
        loss.gameObject.AddComponent<Text>();
        loss.gameObject.AddComponent<TextShow>();
        InventoryAndPower inventory = canvas.AddComponent<InventoryAndPower>();
        inventory.lifeMaxCount = lifeMax;
        inventory.lifeCount = life;
        inventory.gasCount = gas;
        inventory.missileCount = missiles;
        inventory.maxLife = 300;
        inventory.maxMissile = 250;
        typeof(InventoryAndPower).GetField("maxGas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(inventory, 100f);

        GameObject cutscene = new GameObject("Cutscene");
        GameObject picture = new GameObject("Picture");
        picture.transform.parent = cutscene.transform;
        picture.SetActive(false);

        GameObject player = new GameObject("Player");
        player.layer = LayerMask.NameToLayer("player");
        player.transform.position = new Vector3(8, 1.4f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
        player.AddComponent<ParticleSystem>();
        player.AddComponent<SpriteRenderer>();
        CharacterControl control = player.AddComponent<CharacterControl>();
        control.shotPrefab = s_shot;
        control.missilePrefab = s_missile;

        MapLoader map = new GameObject("Map").AddComponent<MapLoader>();
        map._mapName = "level";
        map.crawlerPrefab = s_crawler;
        map.screwerPrefab = s_screwer;
        map.bossPrefab = s_boss;
    }

    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    static GameObject Shot<T>(string name) where T : Projectile, new()
    {
        GameObject shot = Host.Prefab(name);
        shot.AddComponent<Rigidbody2D>().gravityScale = 0;
        CircleCollider2D collider = shot.AddComponent<CircleCollider2D>();
        collider.radius = 0.2f;
        collider.isTrigger = true;
        shot.AddComponent<T>();
        return shot;
    }

    static GameObject Bad<T>(string name) where T : Collider2D, new()
    {
        GameObject bad = Host.Prefab(name);
        bad.layer = LayerMask.NameToLayer("bad");
        bad.AddComponent<Rigidbody2D>();
        bad.AddComponent<T>();
        bad.AddComponent<SpriteRenderer>();
        bad.AddComponent<Enemy>();
        return bad;
    }
}
