/*
 * Each test starts the game through Game's helpers, drives it only by setting input and stepping
 * frames of 0.02 s, and checks one behaviour of the game's components. Frame counts in the
 * assertions come from that step: Seconds(1) is 50 frames, and Hold acts for its given frames
 * because the player reads input a frame late. The engine is static and reset by Start, so every
 * test builds its own scene from nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

// One test a job, through the example's scenes.
public class JobTests
{
    /// <summary>
    /// The colour the player's reticle, meter and ships are expected to take.
    /// </summary>
    static readonly Color Green = new Color(0.498f, 0.7254f, 0.3764f);

    /// <summary>
    /// Colours are compared through their text form rather than by float equality.
    /// </summary>
    static void AssertGreen(Color c) { Assert.Equal(Green.ToString(), c.ToString()); }

    [Fact]
    public void Screens_ReturnOrATouchLoadsTheNextBuildIndexUpToTheGame()
    {
        // The title screens are stepped by hand here, since Game.Start would skip them.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
        Assert.NotNull(One<SceneAdvancer>());
        // SetKey stamps the key with the next frame, so GetKeyDown is true only during the first
        // frame stepped after this.
        Input.SetKey(KeyCode.Return, true);
        Engine.Step(2);
        Assert.NotNull(One<SceneAdvancer2>());
        Input.SetKey(KeyCode.Return, false);
        // A finger that stays down across the load skips no screen.
        Input.SetTouches(1);
        // SetTouches(1) from zero makes the touch Began only in the next frame; in the two frames
        // after, it is Stationary, so the screen it loads must not advance.
        Engine.Step(3);
        Input.SetTouches(0);
        Assert.NotNull(One<SceneAdvancer3>());
        Assert.Null(One<SceneAdvancer2>());
        // Releasing before each new press removes the key, so the next SetKey stamps a fresh frame
        // and GetKeyDown fires again: two presses go from the third screen to the fifth.
        for (int i = 0; i < 2; i++)
        {
            Input.SetKey(KeyCode.Return, true);
            Engine.Step();
            Input.SetKey(KeyCode.Return, false);
        }
        Assert.NotNull(One<SceneAdvancer5>());
        Input.SetKey(KeyCode.Return, true);
        Engine.Step();
        Assert.NotNull(One<GameLogic>());
    }

    [Fact]
    public void Controller_ReadsPlayerOnesStickInvertedVerticalAndButtons()
    {
        Start();
        var c = One<Controller>();
        Input.Set("lHorizontal1", 0.5f);
        Input.Set("lVertical1", 0.25f);
        Input.Set("X1", 1);
        // B2 belongs to player two, so player one's Controller must leave b_button false.
        Input.Set("B2", 1);
        Engine.Step();
        // Vertical is inverted: a stick value of 0.25 is read as -0.25.
        Assert.Equal((0.5f, -0.25f), (c.h_axis, c.v_axis));
        Assert.Equal((false, false, true, false), (c.a_button, c.b_button, c.x_button, c.y_button));
    }

    [Fact]
    public void Aim_StickTurnsTheReticleInThePlayerColourAndTheMeterFillsWithCharge()
    {
        Start();
        // At the expected 2 degrees a frame, 15 frames of full left stick turn the aim to 30
        // degrees.
        Hold("lHorizontal1", -1, 15);
        Assert.Equal(30, One<PlayerActor>().FiringAngle, 3);
        var container = One<PlayerActor>().transform.Find("ReticleContainer");
        var reticle = container.Find("Reticle");
        // The container sits 90 degrees behind the aim: 30 - 90 = -60.
        Assert.Equal(-60, Angle(container.rotation), 2);
        Assert.Equal(1.5f * Mathf.Cos(30 * Mathf.Deg2Rad), reticle.position.x, 3);
        Assert.Equal(1.5f * Mathf.Sin(30 * Mathf.Deg2Rad), reticle.position.y, 3);
        AssertGreen(reticle.GetComponent<SpriteRenderer>().color);
        var meter = container.Find("ChargeMeter").GetComponent<Image>();
        AssertGreen(meter.color);
        Input.Set("A1", 1);
        // That is 52 frames with A held.
        Seconds(1.04f);
        Assert.Equal(0.5f, meter.fillAmount, 3);
    }

    [Fact]
    public void LoadCrew_YXBToggleDogCatFrogWithIconsFollowingTheList()
    {
        Start();
        Load("Y1", "X1", "B1");
        var loadout = One<ShipCrewLoadout>();
        Assert.Equal(new[] { Crew.CrewType.Dog, Crew.CrewType.Cat, Crew.CrewType.Frog }, loadout.LoadedCrewTypes);
        Assert.Equal(new[] { "Dog Icon", "Cat Icon", "Frog Icon" }, loadout.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
    }

    [Fact]
    public void Launch_ReleasingAShipInThePlayerColourWithFreshCrewPowerAndTilt()
    {
        Start();
        var player = One<PlayerActor>();
        Hold("lHorizontal1", -1, 15);
        Load("Y1");
        // The 50 held frames should give half power, which puts a full charge at 100 frames, or 2
        // s.
        Hold("A1", 1, 50);
        Engine.Step();
        var ship = One<ShipController>();
        Assert.Equal(0.5f, ship.percentPower, 3);
        Assert.Equal(30, ship.tiltAngle, 3);
        Assert.Same(player, ship.Owner);
        AssertGreen(ship.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { Crew.CrewType.Dog }, ship.GetComponentsInChildren<Crew>().Select(c => c.CType));
        // Launching the dog leaves three crew under the player, so a new one must have replaced
        // it.
        Assert.Equal(3, player.GetComponentsInChildren<Crew>().Length);
        Assert.Empty(One<ShipCrewLoadout>().LoadedCrewTypes);
    }

    [Fact]
    public void Flight_GoesOutAlongTheAimFacingItsWayThenCrewGoHomeAndTheShipGoes()
    {
        Start();
        // With no enemies, nothing can destroy the ship before its orbit ends.
        ClearEnemies();
        Load("X1");
        var target = new Vector3(9, 1, 0);
        var ship = Launch(target);
        var crew = ship.GetComponentInChildren<Crew>();
        // The start point is taken one frame after launch.
        Engine.Step();
        var start = ship.transform.position;
        float closest = float.MaxValue;
        Until(() =>
        {
            var before = ship.transform.position;
            Engine.Step();
            if (!ship) return true;
            var moved = ship.transform.position - before;
            var facing = ship.transform.rotation * new Vector3(0, 1, 0);
            // The ship's local up axis must lie within about 26 degrees of its motion in each
            // frame (cos 26 degrees is about 0.9).
            Assert.True(facing.x * moved.x + facing.y * moved.y > 0.9f * moved.magnitude);
            closest = System.Math.Min(closest, (ship.transform.position - target).magnitude);
            return false;
        });
        // The far end of the orbit must come within 0.2 of the target.
        Assert.True(closest < 0.2f);
        // Afterwards the crew must be back near the launch point and parented to the player again.
        Assert.True((crew.transform.position - start).magnitude < 1.5f);
        Assert.Same(One<PlayerActor>().transform, crew.transform.parent);
    }

    [Fact]
    public void Crew_OneOfEachTypeUnderTheHomePlanetShowingItsSpriteAndTurned()
    {
        Start();
        var crew = All<Crew>();
        Assert.Equal(new[] { "Dog", "Cat", "Frog" }, crew.Select(c => c.CType.ToString()));
        foreach (var c in crew)
        {
            Assert.Same(One<PlayerActor>().transform, c.transform.parent);
            var container = c.transform.Find("CrewContainer");
            Assert.Equal(c.CType.ToString(), container.GetComponent<SpriteRenderer>().sprite.name);
            var walk = c.GetComponent<WalkingCrew>();
            // Each crew member's angle must be small but not zero.
            Assert.InRange(walk.FiringAngle, -2, 2);
            Assert.NotEqual(0, walk.FiringAngle);
            // The same -90 offset as the reticle container.
            Assert.Equal(walk.FiringAngle - 90, Angle(container.rotation), 2);
        }
    }

    [Fact]
    public void Delivery_AShipHandsOverListedCrewOneEntryEachWhileThePlanetShowsRed()
    {
        Start();
        ClearEnemies();
        var planet = All<TargetPlanet>()[0];
        var planetRenderer = planet.GetComponent<SpriteRenderer>();
        // The ship will carry a dog and a frog: one dog entry is met, the cat is not, and the
        // unlisted frog stays aboard.
        planet.RequiredCrew = new List<Crew.CrewType> { Crew.CrewType.Dog, Crew.CrewType.Dog, Crew.CrewType.Cat };
        Load("Y1", "B1");
        var ship = Launch(planet.transform.position);
        Assert.Equal(Color.white.ToString(), planetRenderer.color.ToString());
        Until(() => planet.GetComponentInChildren<Crew>() != null);
        Assert.Equal(Color.red.ToString(), planetRenderer.color.ToString());
        Assert.Equal(new[] { Crew.CrewType.Dog, Crew.CrewType.Cat }, planet.RequiredCrew);
        Assert.Equal(new[] { Crew.CrewType.Frog }, ship.GetComponentsInChildren<Crew>().Select(c => c.CType));
        // The icons are read one frame after the handover.
        Engine.Step();
        var icons = planet.GetComponentInChildren<PlanetRequirementDisplay>().GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "Dog Icon", "Cat Icon" }, icons.Select(i => i.sprite.name));
        Until(() => !ship);
        Assert.Equal(Color.white.ToString(), planetRenderer.color.ToString());
    }

    [Fact]
    public void Completion_ShowsCompleteSpriteSendsCrewBackAndAdds30SecondsOnce()
    {
        Start();
        ClearEnemies();
        var logic = One<GameLogic>();
        var planet = All<TargetPlanet>()[0];
        // A single cat completes the planet.
        planet.RequiredCrew = new List<Crew.CrewType> { Crew.CrewType.Cat };
        Load("X1");
        var ship = Launch(planet.transform.position);
        Until(() => !ship);
        // A further second passes after the ship is gone, before the planet's state is checked.
        Seconds(1);
        Assert.True(planet.IsComplete());
        Assert.True(planet.transform.Find("Complete Sprite").gameObject.activeSelf);
        Assert.False(planet.transform.Find("Incomplete Sprite").gameObject.activeSelf);
        Assert.Null(planet.GetComponentInChildren<Crew>());
        Assert.Single(All<Crew>(), c => c.transform.parent == null && c.CType == Crew.CrewType.Cat);
        // 150 is the 120 s limit plus 30 s. Time has already passed, yet the value is exactly 150,
        // so the field holds the limit and not the time that is left.
        Assert.Equal(150, logic.DefeatTimerSeconds);
    }

    [Fact]
    public void Levels_SpawnedAtStartZoomOutPerLevelAndVictoryOnTheLast()
    {
        Start();
        var logic = One<GameLogic>();
        var planets = All<TargetPlanet>();
        var sprites = planets.Select(p => p.GetComponent<SpriteRenderer>().sprite.name).ToArray();
        Assert.Equal(5, sprites.Length);
        // Only the fifth planet uses the sun sprite.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 5).Where(i => sprites[i] == "Sun"));
        Assert.Equal(2, All<EnemyController>().Length);
        Seconds(1);
        // Start steps one frame and Seconds(1) steps 50, so 51 frames have passed since the level
        // loaded: 120 - 51 x 0.02 = 118.98.
        Assert.Equal("118.98", logic.Timer.text);

        // Clearing the first two planets' lists should advance the level.
        planets[0].RequiredCrew.Clear();
        planets[1].RequiredCrew.Clear();
        Seconds(2.1f);
        // About 11.67, with three more enemies spawned.
        Assert.Equal(7 * 10 / 6f, logic.MainCamera.orthographicSize, 0.1f);
        Assert.Equal(7 * 10 / 6f, logic.FogVisCamera.orthographicSize, 0.1f);
        Assert.Equal(5, All<EnemyController>().Length);

        // Victory is checked before the zoom-out, which has no level after the last.
        foreach (var p in planets) p.RequiredCrew.Clear();
        Seconds(5);
        Assert.True(logic.VictoryText.gameObject.activeSelf);
        Assert.True(logic.GoodPlanet.gameObject.activeSelf);
        Assert.False(logic.BadPlanet.gameObject.activeSelf);
        Assert.Equal(7, logic.MainCamera.orthographicSize, 0.1f);
        Assert.Equal(7, logic.FogVisCamera.orthographicSize, 0.1f);
        Assert.False(logic.DefeatText.gameObject.activeSelf);
    }

    [Fact]
    public void Enemies_CircleOnDifferentRandomEllipses()
    {
        Start();
        var enemies = All<EnemyController>();
        Assert.NotEqual(enemies[0].tiltAngle, enemies[1].tiltAngle);
        // Each enemy's position is recorded once per frame for 800 frames (16 s).
        var track = enemies.ToDictionary(e => e, e => new List<Vector3>());
        for (int i = 0; i < 800; i++)
        {
            foreach (var e in enemies) track[e].Add(e.transform.position);
            Engine.Step();
        }
        foreach (var e in enemies)
        {
            var path = track[e];
            // Each path must move more than 2 away from where it began.
            Assert.True(path.Max(p => (p - path[0]).magnitude) > 2);
            // After 360 / speed frames it must be back within 0.3 of its start, so speed counts
            // degrees per frame. The index must stay below 800, so this holds only for speeds
            // above 0.45.
            Assert.True((path[(int)System.Math.Round(360 / e.speed)] - path[0]).magnitude < 0.3f);
        }
    }

    [Fact]
    public void Collision_AShipTouchingAnEnemyIsDestroyedAndAnExplosionPlaysForASecond()
    {
        Start();
        var pirate = All<EnemyController>().Single(e => e.name == "Pirate");
        foreach (var e in All<EnemyController>().Where(e => e != pirate)) Object.Destroy(e.gameObject);
        // With the pirate stopped, its position stays fixed as the target.
        pirate.speed = 0;
        Engine.Step();
        var at = pirate.transform.position;
        // A body that is no ship passes through.
        var body = new GameObject("Body");
        body.AddComponent<Collider2D>();
        body.AddComponent<Rigidbody2D>();
        body.transform.position = at;
        // The body has had a frame to overlap the pirate, yet no explosion may appear.
        Engine.Step();
        Assert.Null(One<ExplosionController>());
        var ship = Launch(at);
        Until(() => !ship);
        var explosion = One<ExplosionController>();
        // The explosion must appear within 0.8 of the pirate.
        Assert.True(((Vector2)explosion.transform.position - (Vector2)at).magnitude < 0.8f);
        Engine.Step();
        float turn = Angle(explosion.transform.rotation);
        Seconds(0.5f);
        Assert.Equal(0.35f, explosion.transform.localScale.x, 0.02f);
        // Over 25 frames it must turn 25 degrees, one degree a frame. Adding 360 before the modulo
        // keeps the difference positive across the wrap.
        Assert.Equal(25, (Angle(explosion.transform.rotation) - turn + 360) % 360, 0.5f);
        Seconds(0.6f);
        // 1.1 s after the explosion it must be gone, as it plays for one second.
        Assert.False(explosion);
    }

    [Fact]
    public void Vibrate_ReturnsAtOnceOnMacOSElseRunsForItsDuration()
    {
        Start();
        // RunningCoroutines counts every coroutine, so the test first waits 3.1 s, after which
        // none is expected to be running.
        Seconds(3.1f);
        var controller = One<Controller>();
        Application.platform = RuntimePlatform.OSXPlayer;
        controller.Vibrate(1, 1, 0.5f);
        Assert.Equal(0, Engine.RunningCoroutines);
        Application.platform = RuntimePlatform.LinuxPlayer;
        controller.Vibrate(1, 1, 0.5f);
        Seconds(0.4f);
        // The 0.5 s vibration must still run after 0.4 s and end by 0.6 s.
        Assert.Equal(1, Engine.RunningCoroutines);
        Seconds(0.2f);
        Assert.Equal(0, Engine.RunningCoroutines);
    }
}
