/*
 * The host's part that Unity's scene files play: builds each scene's objects in code from the
 * game's own classes and registers it under its build index. Sprites are blank placeholders named
 * after what they show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builders run inside the engine's scene load, after the old scene's roots are removed; objects
/// made with new GameObject join the new scene, while Engine.Prefab parts stay outside it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before the first LoadScene, because the load looks its index up among these
    /// builders and fails on an index not registered here.
    /// </summary>
    public static void Register()
    {
        // The object is already a scene root, so AddComponent sends Awake at once; Start comes at
        // the beginning of the next frame.
        SceneManager.Register(0, () => new GameObject("Title").AddComponent<SceneAdvancer>());
        SceneManager.Register(1, () => new GameObject("Story").AddComponent<SceneAdvancer2>());
        SceneManager.Register(2, () => new GameObject("Controls").AddComponent<SceneAdvancer3>());
        SceneManager.Register(3, () => new GameObject("Crew").AddComponent<SceneAdvancer4>());
        SceneManager.Register(4, () => new GameObject("Ready").AddComponent<SceneAdvancer5>());
        SceneManager.Register(5, Game);
    }

    static void Game()
    {
        // Any Awake of GameLogic runs inside this AddComponent, before the fields below are set;
        // Start, in the first frame, sees them all.
        var logic = new GameObject("GameLogic").AddComponent<GameLogic>();
        logic.NumberOfPlayers = 1;
        logic.DefeatTimerSeconds = 120;
        logic.ZoomOutSeconds = 2;
        logic.TargetPlanetMinDistanceFromOthers = 3;
        // Each level lies farther out; a ship reaches about 19 from the home planet.
        logic.SpawnConfig = new[] { Level(2, 1, 1, 3, 6), Level(2, 2, 1, 6, 10), Level(1, 0, 0, 10, 12) };
        logic.MainCamera = Camera("MainCamera");
        logic.FogVisCamera = Camera("FogVisCamera");
        var canvas = new GameObject("Canvas");
        logic.VictoryText = Child(canvas, "VictoryText").AddComponent<Image>();
        logic.VictoryText.sprite = new Sprite("Victory");
        logic.DefeatText = Child(canvas, "DefeatText").AddComponent<Image>();
        logic.DefeatText.sprite = new Sprite("Defeat");
        logic.Timer = Child(canvas, "Timer").AddComponent<Text>();
        logic.SunSprite = new Sprite("Sun");
        // A prefab outside the scene gets no frame messages and no Awake, and FindObjectOfType
        // skips it; Instantiate sends Awake to each copy instead.
        logic.TargetPlanetPrefabToSpawn = TargetPlanet();
        var explosion = Engine.Prefab("Explosion");
        var explosionController = explosion.AddComponent<ExplosionController>();
        Show(explosion, "Explosion");
        // Both enemies share one explosion component; because it lies outside an enemy's
        // hierarchy, Instantiate leaves a public field such as ExplosionPrefab pointing at this
        // same component in every copy.
        logic.PiratePrefab = Enemy("Pirate", explosionController);
        logic.WormholePrefab = Enemy("Wormhole", explosionController);

        // Home sits at the origin, so the Child offsets below are world positions too: Reticle at
        // (0, 1.5) and ShipCrewLoadout at (0, -1.5).
        var home = new GameObject("HomePlanet");
        var player = home.AddComponent<PlayerActor>();
        home.AddComponent<Controller>();
        player.MaxChargeTime = 2;
        player.ShipPrefab = Ship();
        var reticle = Child(home, "ReticleContainer");
        Show(Child(reticle, "Reticle", 0, 1.5f), "Reticle");
        Child(reticle, "ChargeMeter").AddComponent<Image>().sprite = new Sprite("Charge Meter");
        var loadout = Child(home, "ShipCrewLoadout", 0, -1.5f).AddComponent<ShipCrewLoadout>();
        loadout.DogIcon = new Sprite("Dog Icon");
        loadout.CatIcon = new Sprite("Cat Icon");
        loadout.FrogIcon = new Sprite("Frog Icon");
        Child(home, "CrewSpawner").AddComponent<CrewSpawner>().CrewObjectToSpawn = Crew();
        logic.GoodPlanet = Show(Child(home, "GoodPlanet"), "Good Planet");
        logic.BadPlanet = Show(Child(home, "BadPlanet"), "Bad Planet");
    }

    /// <summary>
    /// One min and one max bound both axes, so Level(2, 1, 1, 3, 6) gives 2 planets, 1 pirate and 1
    /// wormhole, with every distance bound running from 3 to 6.
    /// </summary>
    static GameLogic.SpawnInfo Level(int planets, int pirates, int wormholes, float min, float max)
    {
        return new GameLogic.SpawnInfo
        {
            PlanetsToSpawn = planets, PiratesToSpawn = pirates, WormholesToSpawn = wormholes,
            Bounds = new GameLogic.SpawnBounds { minXDistance = min, minYDistance = min, maxXDistance = max, maxYDistance = max }
        };
    }

    static Camera Camera(string name)
    {
        var camera = new GameObject(name).AddComponent<Camera>();
        camera.orthographicSize = 7;
        return camera;
    }

    // Parented first, so a prefab's parts never enter the scene.
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        // The new object joins the roots when it is built; SetParent takes it out again and leaves
        // its local position at zero until the next line.
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // The setter converts into parent space, so a parent at (0, 2) with y = -1.5 puts the
        // child at world (0, 0.5).
        go.transform.position = parent.transform.position + new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer Show(GameObject go, string sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(sprite);
        return renderer;
    }

    static GameObject Ship()
    {
        var ship = Engine.Prefab("Ship");
        ship.AddComponent<ShipController>();
        Show(ship, "Ship");
        // The engine pairs two circles only when one of them has a Rigidbody2D, so ships are what
        // touch planets and enemies; against a planet's radius of 1, contact starts when the
        // centres are less than 1.3 apart.
        ship.AddComponent<Collider2D>().radius = 0.3f;
        ship.AddComponent<Rigidbody2D>();
        return ship;
    }

    static Crew Crew()
    {
        var crew = Engine.Prefab("Crew").AddComponent<Crew>();
        crew.DogSprite = new Sprite("Dog");
        crew.CatSprite = new Sprite("Cat");
        crew.FrogSprite = new Sprite("Frog");
        crew.gameObject.AddComponent<WalkingCrew>();
        Child(crew.gameObject, "CrewContainer").AddComponent<SpriteRenderer>();
        return crew;
    }

    static TargetPlanet TargetPlanet()
    {
        var planet = Engine.Prefab("TargetPlanet").AddComponent<TargetPlanet>();
        planet.PlanetSprites = new List<Sprite> { new Sprite("Rock Planet"), new Sprite("Ice Planet"), new Sprite("Gas Planet") };
        planet.gameObject.AddComponent<SpriteRenderer>();
        planet.gameObject.AddComponent<PlanetEncounterController>();
        // Without a Rigidbody2D, the planet never pairs with another planet or an enemy, only with
        // an object that carries one, which here is the ship.
        planet.gameObject.AddComponent<Collider2D>().radius = 1;
        Show(Child(planet.gameObject, "Incomplete Sprite"), "Incomplete");
        Show(Child(planet.gameObject, "Complete Sprite"), "Complete");
        var display = Child(planet.gameObject, "Requirements", 0, -1.5f).AddComponent<PlanetRequirementDisplay>();
        display.DogIcon = new Sprite("Dog Icon");
        display.CatIcon = new Sprite("Cat Icon");
        display.FrogIcon = new Sprite("Frog Icon");
        return planet;
    }

    static GameObject Enemy(string name, ExplosionController explosion)
    {
        var enemy = Engine.Prefab(name);
        enemy.AddComponent<EnemyController>();
        enemy.AddComponent<EnemyEncounterController>().ExplosionPrefab = explosion;
        Show(enemy, name);
        enemy.AddComponent<Collider2D>();
        return enemy;
    }
}
